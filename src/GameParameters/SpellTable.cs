/*
 * Holds one fixed table of spell parameters, pairing each VoodooType with an integer randomWeight
 * and baseCost. The table is a public static array, so any code can read or change it directly
 * without an instance.
 */
using static Inventory;

namespace GameParameters {
    public class SpellTable {
        /// <summary>
        /// Fourteen entries, each VoodooType appearing once. Weights here are 1000, 900, 5 or 0,
        /// and costs run from 0 to 70, with MonsterMash at 0 for both.
        /// </summary>
        public static SpellTableEntry[] spells = new[] { 
            new SpellTableEntry { ID = VoodooType.CrewHealthRegenerate,     randomWeight = 1000, baseCost = 55 },
            new SpellTableEntry { ID = VoodooType.CrewMovementSpeed,        randomWeight = 1000, baseCost = 45 },
            new SpellTableEntry { ID = VoodooType.CrewDamageMultiplier,     randomWeight = 1000, baseCost = 45 },
            new SpellTableEntry { ID = VoodooType.PlayerShipShield,         randomWeight = 1000, baseCost = 50 },
            new SpellTableEntry { ID = VoodooType.IncapacitateEnemyShip,    randomWeight = 900, baseCost = 70 },
            new SpellTableEntry { ID = VoodooType.IncapacitateIntruders,    randomWeight = 1000, baseCost = 45 },
            new SpellTableEntry { ID = VoodooType.PullEnemyClose,           randomWeight = 1000, baseCost = 55 },
            new SpellTableEntry { ID = VoodooType.GasCloud,                 randomWeight = 1000, baseCost = 55 },
            new SpellTableEntry { ID = VoodooType.SpawnSeaMonster,          randomWeight = 900, baseCost = 70 },
            new SpellTableEntry { ID = VoodooType.SummonCrewMember,         randomWeight = 900, baseCost = 70 },
            new SpellTableEntry { ID = VoodooType.FortunesFriend,           randomWeight = 5, baseCost = 45 },
            new SpellTableEntry { ID = VoodooType.CursedCompass,            randomWeight = 0, baseCost = 45 },
            new SpellTableEntry { ID = VoodooType.RainSaver,                randomWeight = 1000, baseCost = 45 },
            new SpellTableEntry { ID = VoodooType.MonsterMash,              randomWeight = 0, baseCost = 0 },
        };

        /// <summary>
        /// Plain record of public fields; its values are set only through the object initializers
        /// in the table above.
        /// </summary>
        public class SpellTableEntry {
            public VoodooType ID;
            public int randomWeight;
            public int baseCost;
        }
    }
}
