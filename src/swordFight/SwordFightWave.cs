/*
 * Holds one wave's tuning, set in the inspector, with no logic of its own. It has a start pause,
 * then a pause, a count pair and an interval pair for each of runners, throwers and barrels.
 * Thrower settings follow, with pairs whose defaults run low to high, such as throwInterval 0.5 to
 * 2.
 */
using UnityEngine;

namespace swordFight
{
    public class SwordFightWave : MonoBehaviour
    {
        public int waveNumber = 0;
        public float pauseAtStart;

        [Header("Runners")]
        public float runnerSpawnPause;
        public Vector2 numRunnersToSpawn;
        public Vector2 runnerSpawnInterval;

        [Header("Throwers")]
        public float throwersSpawnPause;
        public Vector2 numThrowersToSpawn;
        public Vector2 throwersSpawnInterval;
        
        [Header("Barrels")]
        public float barrelsSpawnPause;
        public Vector2 numBarrelsToSpawn;
        public Vector2 barrelsSpawnInterval;

        /// <summary>
        /// Default 0.5, an even split between barrels and bottles.
        /// </summary>
        [Header("Thrower config")]
        public float chanceOfBarrelOverBottle = .5f;
        public Vector2 throwInterval = new Vector2(0.5f, 2f);
        public Vector2 numberToThrow = new Vector2(2f, 5f);
        public Vector2 pauseBetweenThrowings = new Vector2(3, 6);
    }
}
