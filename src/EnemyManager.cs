/*
 * Counts a spawn timer down each frame. When the Daydream app button is released, it clears debug
 * text, destroys any current enemy and spawns a fresh one from the prefab at enemyStart.
 */
using UnityEngine;

using EvbeDex;

public class EnemyManager : MonoBehaviour
{
    public GameObject enemyPrefab;
    public Transform enemyStart;
    public Transform enemyStop;

    private SwordEnemy swordEnemy;

    private bool canSpawnEnemy;

    private float nextSpawnTime = 1.0f;

	void Update ()
    {
        nextSpawnTime -= Time.deltaTime;

        if (TButt.TBDaydreamController.GetButtonUp(TButt.TBAVRInputType.AppButton))
        {
            DebugText.Clear();
            if (swordEnemy != null)
            {
                Destroy(swordEnemy.gameObject);
                Destroy(swordEnemy.gameObject);
            }
            
            // Instantiating under this transform makes the enemy a child of the manager. Its world
            // position is then moved to enemyStart.
            GameObject enemyObject = Instantiate(enemyPrefab, transform);
            enemyObject.transform.position = enemyStart.position;
            swordEnemy = Find.ComponentOnGameObject<SwordEnemy>(enemyObject);
            // The new enemy gets a reference back to this manager through its em field.
            swordEnemy.em = this;
            canSpawnEnemy = true;
        }
    }
}
