/*
 * Holds static lookup tables of cannon and crew stats, each a public array of plain entry objects
 * built by a static initializer. Every entry pairs an ID with a randomWeight and a baseCost. Crew
 * entries add health, skill values, walk speed, gender and a display model name. The tables only
 * hold data; nothing here reads them.
 */
using UnityEngine;

namespace GameParameters
{
    public class CannonTable
    {

        public class CannonTableEntry
        {
            /// <summary>
            /// Names the cannon type the row describes; each listed type appears exactly once in
            /// the table.
            /// </summary>
            public Inventory.CannonType ID;
            /// <summary>
            /// Weights in the table run from 80 to 100 and sum to 955.
            /// </summary>
            public int randomWeight;
            /// <summary>
            /// Costs run from 35 to 75, and several types share a cost, so cost alone does not
            /// identify a row.
            /// </summary>
            public int baseCost;
        }


        /// <summary>
        /// Ten rows. The field is static and not readonly, so reassigning or editing it changes
        /// what every reader sees.
        /// </summary>
        public static CannonTableEntry[] cannons = new CannonTableEntry[]
        {
            new CannonTableEntry()
            {
                // The only row weighted below 95; its cost of 35 ties for the lowest.
                ID = Inventory.CannonType.Regular_E_Regular,
                randomWeight = 80,
                baseCost = 35,
            },
                 new CannonTableEntry()
            {
                ID = Inventory.CannonType.Regular_Regular_Regular,
                randomWeight = 95,
                baseCost = 45,
            },
                 new CannonTableEntry()
            {
                ID = Inventory.CannonType.Fire_E_Fire,
                randomWeight = 95,
                baseCost = 75,
            },
                 new CannonTableEntry()
            {
                ID = Inventory.CannonType.E_Mortar_E,
                randomWeight = 95,
                baseCost = 75,
            },
                 new CannonTableEntry()
            {
                ID = Inventory.CannonType.E_Mega_E,
                randomWeight = 95,
                baseCost = 75,
            },
                 new CannonTableEntry()
            {
                ID = Inventory.CannonType.HeavyDuty_E_HeavyDuty,
                randomWeight = 100,
                baseCost = 65,
            },
                 new CannonTableEntry()
            {
                ID = Inventory.CannonType.SailSlasher_E_SailSlasher,
                randomWeight = 100,
                baseCost = 35,
            },
                 new CannonTableEntry()
            {
                ID = Inventory.CannonType.E_Shotgun_E,
                randomWeight = 100,
                baseCost = 75,
            },
                 new CannonTableEntry()
            {
                ID = Inventory.CannonType.E_Bait_E,
                randomWeight = 100,
                baseCost = 35,
            },
                 new CannonTableEntry()
            {
                ID = Inventory.CannonType.E_MachineGun_E,
                randomWeight = 95,
                baseCost = 50,
            }
        };

    }

    /// <summary>
    /// Seven crew archetypes identified by camelCase string IDs rather than by an enum value.
    /// </summary>
    public class CrewTable
    {

        public class CrewTableEntry
        {
            /// <summary>
            /// A string key such as "captain" or "fatGuy"; no enum limits which IDs exist.
            /// </summary>
            public string ID;

            /// <summary>
            /// Health is 100 for most rows, 150 for fatGuy and 75 for skeleton.
            /// </summary>
            public float health;
            /// <summary>
            /// Skills use 100 as the plain level. Each specialist raises one skill to 150:
            /// powderMonkey reload, carpenter repair and swordFighter fight. The captain has 150 in
            /// all three skills and the skeleton has 75.
            /// </summary>
            public float skillReload;
            public float skillFight;
            public float skillRepair;
            /// <summary>
            /// Walk speed uses the same 100 baseline: runner 150, captain 120, skeleton 110 and
            /// fatGuy 85.
            /// </summary>
            public float walkSpeed;

            public string gender;
            /// <summary>
            /// Each value is "Crew" followed by the ID with its first letter capitalised, for
            /// example "CrewPowderMonkey".
            /// </summary>
            public string displayModel;

            /// <summary>
            /// Crew weights sum to 12; captain is the only row at 0 and skeleton the only row at 1.
            /// </summary>
            public int randomWeight;
            /// <summary>
            /// Most crew cost 40; captain costs 100 and skeleton 0.
            /// </summary>
            public int baseCost;
        }


        public static CrewTableEntry[] crew = new CrewTableEntry[]
        {
            new CrewTableEntry()
            {
                ID = "captain",
                health = 100f,
                skillReload = 150,
                skillFight = 150,
                skillRepair = 150,
                walkSpeed = 120,
                gender = "male",
                displayModel = "CrewCaptain",
                randomWeight = 0,
                baseCost = 100,
            },
            new CrewTableEntry()
            {
                ID = "powderMonkey",
                health = 100f,
                skillReload = 150,
                skillFight = 100,
                skillRepair = 100,
                walkSpeed = 100,
                gender = "male",
                displayModel = "CrewPowderMonkey",
                randomWeight = 2,
                baseCost = 40,
            },
            new CrewTableEntry()
            {
                ID = "carpenter",
                health = 100f,
                skillReload = 100,
                skillFight = 100,
                skillRepair = 150,
                walkSpeed = 100,
                gender = "female",
                displayModel = "CrewCarpenter",
                randomWeight = 2,
                baseCost = 40,
            },
            new CrewTableEntry()
            {
                ID = "fatGuy",
                health = 150f,
                skillReload = 120,
                skillFight = 120,
                skillRepair = 120,
                walkSpeed = 85,
                gender = "male",
                displayModel = "CrewFatGuy",
                randomWeight = 2,
                baseCost = 40,
            },
            new CrewTableEntry()
            {
                ID = "runner",
                health = 100f,
                skillReload = 100,
                skillFight = 100,
                skillRepair = 100,
                walkSpeed = 150,
                gender = "female",
                displayModel = "CrewRunner",
                randomWeight = 3,
                baseCost = 40,
            },
            new CrewTableEntry()
            {
                ID = "swordFighter",
                health = 100f,
                skillReload = 100,
                skillFight = 150,
                skillRepair = 100,
                walkSpeed = 100,
                gender = "male",
                displayModel = "CrewSwordFighter",
                randomWeight = 2,
                baseCost = 40,
            },
            new CrewTableEntry()
            {
                ID = "skeleton",
                health = 75f,
                skillReload = 75,
                skillFight = 75,
                skillRepair = 75,
                walkSpeed = 110,
                gender = "male",
                displayModel = "CrewSkeleton",
                randomWeight = 1,
                baseCost = 0,
            },
        };


    }
}
