/*
 * Singleton holding scenario sprites; the lookup returns the first sprite whose name matches
 * exactly, or null when none does.
 */
namespace captainscabin
{
    using EvbeDex;
    using System.Linq;
    using UnityEngine;

    public class CaptainsCabinSettings : SingleInstanceBehavior<CaptainsCabinSettings>
    {
        public Sprite[] scenarioSprites;

        public Sprite GetScenarioSprite(string spriteName)
        {
            return scenarioSprites.FirstOrDefault(matchingSprite => matchingSprite.name == spriteName);
        }
    }
}
