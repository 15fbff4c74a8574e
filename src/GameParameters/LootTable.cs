/*
 * Holds a fixed catalogue of reward presets, each a LootTableEntry built once as a public static
 * field when LootTable is first initialized. Every entry sets a chance-like value between 0 and 1
 * and a min and max amount for each of gold, food, ammo, spell charge, crew, special weapon and
 * magic item. It then sets two repair values and five standalone p-values. The class has no logic
 * beyond an empty constructor, so a caller takes a preset by its field name and reads its floats.
 * Each preset is one shared mutable object in a non-readonly field, so any write or reassignment
 * is seen by every later reader.
 */
using UnityEngine;

namespace GameParameters
{
    /// <summary>
    /// Container only: every member besides the constructor and the nested type is static, so a
    /// preset such as LootTable.mixedLootRegular is read without an instance. The static field
    /// initializers run in declaration order before the first access to any of them. No preset
    /// refers to another, so that order does not change any value.
    /// </summary>
    public class LootTable
    {
        /// <summary>
        /// Public and empty. An instance made here has no fields of its own and neither copies nor
        /// resets any preset.
        /// </summary>
        public LootTable () {}

        /// <summary>
        /// Plain mutable record of public float fields with no constructor logic; the object
        /// initializers below set every field by name. Counts such as one weapon are floats too, so
        /// integer literals like 1 convert implicitly, while fractional literals need the f suffix
        /// (0.35f) because a double literal does not convert to float. An omitted field would stay
        /// 0f. In every preset defined here, min never exceeds max in any pair, and a kind whose
        /// chance is 0 also has min and max set to 0.
        /// </summary>
        public class LootTableEntry
        {
            // gold
            public float PGold; // probability
            /// <summary>
            /// Lower end of the gold range. Across the presets it runs from 0 up to 100, with
            /// orloggLoot and ghostShipLoot pinning both ends at 100.
            /// </summary>
            public float deltaGoldMin;
            /// <summary>
            /// Upper end of the gold range. Paired with deltaGoldMin, mixedLootRegular's 9 and 15
            /// give a span of 6 and a midpoint of 12.
            /// </summary>
            public float deltaGoldMax;
            /// <summary>
            /// Set to 0 in every preset here, as are the other three Center fields. The crew,
            /// special weapon, magic item and repair blocks have no Center field at all.
            /// </summary>
            public float deltaGoldCenter;

            // food
            public float PFood;
            /// <summary>
            /// Lower end of the food range. The widest food span is the port traders' 20 to 40, a
            /// span of 20, twice the 10 of poiFoodLoot's 35 to 45.
            /// </summary>
            public float deltaFoodMin;
            /// <summary>
            /// Upper end of the food range. The largest value is 45, in poiFoodLoot and
            /// poiFoodLootRisk.
            /// </summary>
            public float deltaFoodMax;
            /// <summary>
            /// Set to 0 in every preset, like deltaGoldCenter.
            /// </summary>
            public float deltaFoodCenter;

            // ammo
            public float PAmmo; // probability
            /// <summary>
            /// Lower end of the ammo range. tradeOneSingleCannonball sets both ends to 1, giving a
            /// span of 0.
            /// </summary>
            public float deltaAmmoMin;
            /// <summary>
            /// Upper end of the ammo range. hardShipWeaponLootPirate's 4 to 25 is the widest ammo
            /// span at 21, against 3 or 4 in most mixed presets (4 to 7, 4 to 8, 10 to 14).
            /// </summary>
            public float deltaAmmoMax;
            /// <summary>
            /// Set to 0 in every preset, like the other Center fields.
            /// </summary>
            public float deltaAmmoCenter;

            // spell charge
            public float PSpellCharge;
            /// <summary>
            /// Lower end of the spell charge range. It is non-zero exactly where PSpellCharge is
            /// non-zero: the pirate, navy and port trader presets and hardShipWeaponLootPirate.
            /// </summary>
            public float deltaSpellChargeMin;
            /// <summary>
            /// Upper end of the spell charge range. It runs from 3 in the pirate and navy presets
            /// to 10 in portTradersHaven, whose 4 to 10 is the only trader range not starting at 5.
            /// </summary>
            public float deltaSpellChargeMax;
            /// <summary>
            /// Set to 0 in every preset, like the other Center fields.
            /// </summary>
            public float deltaSpellChargeCenter;

            // crew
            public float PCrew; // probability
            /// <summary>
            /// Lower end of the crew range. Only gainOneCrew (1 to 1) and the port trader presets
            /// (2 to 4) give crew a non-zero value.
            /// </summary>
            public float deltaCrewMin;
            /// <summary>
            /// Upper end of the crew range. Crew has no Center field, unlike gold, food, ammo and
            /// spell charge.
            /// </summary>
            public float deltaCrewMax;

            // special weapon
            public float PSpecialWeapon; // probability
            /// <summary>
            /// Lower end of the special weapon range. Every preset with a non-zero weapon chance
            /// uses 1 here, except the traders, which use 2 or 3.
            /// </summary>
            public float deltaSWeaponMin;
            /// <summary>
            /// Upper end of the special weapon range. portTraderMoarWeapons is the only preset
            /// whose two weapon ends differ, at 3 to 4.
            /// </summary>
            public float deltaSWeaponMax;
            // magic item
            public float PMagicItem; // probability
            /// <summary>
            /// Lower end of the magic item range. It is mostly 1, rising to 2 or 3 at the port
            /// traders.
            /// </summary>
            public float deltaMagicItemMin;
            /// <summary>
            /// Upper end of the magic item range. portTraderMoarMagic's 3 to 4 is the only magic
            /// item pair with unequal ends.
            /// </summary>
            public float deltaMagicItemMax;

            // ship repair health
            public float PHasRepairs; // probability
            /// <summary>
            /// Holds 0 in every preset defined in this class.
            /// </summary>
            public float karmaBonus;
            /// <summary>
            /// Set to 1 only in the four repair presets (tiny, small, medium, large) and 0
            /// elsewhere. It is separate from PHasRepairs, and no preset sets both to a non-zero
            /// value.
            /// </summary>
            public float pShipRepairHP;
            /// <summary>
            /// Unlike the other ranges, repair values are fractions below 1, spanning 0.08 to 0.28
            /// across the repair presets. For example, mediumRepairAmount's 0.13 to 0.20 has width
            /// 0.07 and midpoint 0.165.
            /// </summary>
            public float deltaShipRepairHPMin;
            /// <summary>
            /// Upper end of the repair range: 0.12 for the tiny and small presets, 0.20 for medium
            /// and 0.28 for large. The tiers do not overlap, since 0.12 &lt; 0.13 and 0.20 &lt;
            /// 0.22.
            /// </summary>
            public float deltaShipRepairHPMax;

            /// <summary>
            /// Holds 0 in every preset defined here.
            /// </summary>
            public float pFortunesFriend;
            /// <summary>
            /// Non-zero only in portTradersHaven, where it is 1.
            /// </summary>
            public float pCursedCompass;
            /// <summary>
            /// Non-zero only in poiMagicItemLootPiratesCove, where it is 1.
            /// </summary>
            public float pMonsterMash;
            /// <summary>
            /// Holds 0 in every preset defined here.
            /// </summary>
            public float pShield;
            /// <summary>
            /// Non-zero in exactly the presets whose names end in Risk: 0.5 in six of them and 0.7
            /// in shipwreckLootRisk. Every other preset leaves it at 0.
            /// </summary>
            public float pRiskOfSickness;
        }

        /// <summary>
        /// Baseline mixed drop: gold and food at chance 1 with ranges 9 to 15 and 6 to 9, ammo at
        /// 0.35 with 4 to 7, and nothing else. mixedLootCivilianSmall repeats these values and
        /// mixedLootEasyPirate starts from the same gold and food. Because each preset is a single
        /// shared object, changing a field here alters it for every user of this preset but not for
        /// those separate objects with equal values.
        /// </summary>
        public static LootTableEntry mixedLootRegular = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 9,
            deltaGoldMax = 15,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 6,
            deltaFoodMax = 9,
            deltaFoodCenter = 0,

            PAmmo = 0.35f,
            deltaAmmoMin = 4,
            deltaAmmoMax = 7,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Holds exactly the same values as mixedLootRegular, field by field, yet is a separate
        /// object, so editing one leaves the other unchanged.
        /// </summary>
        public static LootTableEntry mixedLootCivilianSmall = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 9,
            deltaGoldMax = 15,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 6,
            deltaFoodMax = 9,
            deltaFoodCenter = 0,

            PAmmo = 0.35f,
            deltaAmmoMin = 4,
            deltaAmmoMax = 7,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Civilian medium tier: gold 25 to 35 (midpoint 30, against 12 for the small tier), food 9
        /// to 12, and the same 0.35 ammo chance with 4 to 7. It adds a 0.125 special weapon chance
        /// for exactly one weapon, both ends being 1.
        /// </summary>
        public static LootTableEntry mixedLootCivilianMedium = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 25,
            deltaGoldMax = 35,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 9,
            deltaFoodMax = 12,
            deltaFoodCenter = 0,

            PAmmo = 0.35f,
            deltaAmmoMin = 4,
            deltaAmmoMax = 7,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0.125f,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Civilian large tier. Gold 35 to 45 and food 12 to 15 continue upward from the medium
        /// tier, while the special weapon chance rises from 0.125 to 1 with both ends at 1, making
        /// this the only civilian preset with a certain weapon value. Ammo stays at the shared 0.35
        /// and 4 to 7.
        /// </summary>
        public static LootTableEntry mixedLootCivilianLarge = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 35,
            deltaGoldMax = 45,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 12,
            deltaFoodMax = 15,
            deltaFoodCenter = 0,

            PAmmo = 0.35f,
            deltaAmmoMin = 4,
            deltaAmmoMax = 7,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 1,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Same gold (9 to 15) and food (6 to 9) as mixedLootRegular, but ammo's upper end is 8
        /// instead of 7. It adds spell charge at 0.4 with 1 to 3 and one special weapon at 0.05. No
        /// civilian preset sets spell charge, so this block is what distinguishes the pirate tiers
        /// here.
        /// </summary>
        public static LootTableEntry mixedLootEasyPirate = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 9,
            deltaGoldMax = 15,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 6,
            deltaFoodMax = 9,
            deltaFoodCenter = 0,

            PAmmo = 0.35f,
            deltaAmmoMin = 4,
            deltaAmmoMax = 8,
            deltaAmmoCenter = 0,

            PSpellCharge = 0.4f,
            deltaSpellChargeMin = 1,
            deltaSpellChargeMax = 3,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0.05f,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Differs from mixedLootEasyPirate only in gold 15 to 24 and food 8 to 12; ammo, spell
        /// charge and the 0.05 weapon chance are unchanged. Its gold midpoint of 19.5 sits between
        /// the easy tier's 12 and the hard tier's 40.
        /// </summary>
        public static LootTableEntry mixedLootPirateMedium = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 15,
            deltaGoldMax = 24,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 8,
            deltaFoodMax = 12,
            deltaFoodCenter = 0,

            PAmmo = 0.35f,
            deltaAmmoMin = 4,
            deltaAmmoMax = 8,
            deltaAmmoCenter = 0,

            PSpellCharge = 0.4f,
            deltaSpellChargeMin = 1,
            deltaSpellChargeMax = 3,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0.05f,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Hard pirate tier. Gold runs 30 to 50, a span of 20, which ties mixedLootNavyHard for the
        /// widest gold span in the class. Food is 10 to 15, ammo rises to chance 0.5 with 10 to 14,
        /// spell charge is 0.4 with 1 to 3, and one special weapon and one magic item each have
        /// chance 0.45. Every field equals mixedLootNavyHard, though the two are distinct objects.
        /// </summary>
        public static LootTableEntry mixedLootHardPirate = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 30,
            deltaGoldMax = 50,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 10,
            deltaFoodMax = 15,
            deltaFoodCenter = 0,

            PAmmo = 0.5f,
            deltaAmmoMin = 10,
            deltaAmmoMax = 14,
            deltaAmmoCenter = 0,

            PSpellCharge = 0.4f,
            deltaSpellChargeMin = 1,
            deltaSpellChargeMax = 3,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0.45f,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0.45f,
            deltaMagicItemMin = 1,
            deltaMagicItemMax = 1,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Navy easy tier: gold and food match mixedLootRegular, but ammo runs 10 to 14 at the
        /// usual 0.35 chance. Spell charge drops to 0.15, against the pirates' 0.4, and one special
        /// weapon is at 0.05.
        /// </summary>
        public static LootTableEntry mixedLootNavyEasy = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 9,
            deltaGoldMax = 15,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 6,
            deltaFoodMax = 9,
            deltaFoodCenter = 0,

            PAmmo = 0.35f,
            deltaAmmoMin = 10,
            deltaAmmoMax = 14,
            deltaAmmoCenter = 0,

            PSpellCharge = 0.15f,
            deltaSpellChargeMin = 1,
            deltaSpellChargeMax = 3,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0.05f,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Navy medium tier: gold 25 to 30 (span 5, half the civilian medium's 10), with food left
        /// at the easy tier's 6 to 9. Ammo is 10 to 14 at 0.35, spell charge 0.15 with 1 to 3, and
        /// the weapon chance rises from 0.05 to 0.12.
        /// </summary>
        public static LootTableEntry mixedLootNavyMedium = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 25,
            deltaGoldMax = 30,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 6,
            deltaFoodMax = 9,
            deltaFoodCenter = 0,

            PAmmo = 0.35f,
            deltaAmmoMin = 10,
            deltaAmmoMax = 14,
            deltaAmmoCenter = 0,

            PSpellCharge = 0.15f,
            deltaSpellChargeMin = 1,
            deltaSpellChargeMax = 3,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0.12f,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Field for field identical to mixedLootHardPirate. Unlike the easy and medium navy tiers,
        /// its spell charge chance is 0.4, not 0.15.
        /// </summary>
        public static LootTableEntry mixedLootNavyHard = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 30,
            deltaGoldMax = 50,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 10,
            deltaFoodMax = 15,
            deltaFoodCenter = 0,

            PAmmo = 0.5f,
            deltaAmmoMin = 10,
            deltaAmmoMax = 14,
            deltaAmmoCenter = 0,

            PSpellCharge = 0.4f,
            deltaSpellChargeMin = 1,
            deltaSpellChargeMax = 3,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0.45f,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0.45f,
            deltaMagicItemMin = 1,
            deltaMagicItemMax = 1,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Smallest mixed drop: gold 7 to 11 and food 4 to 7 at chance 1, ammo 4 to 7 at 0.35, and
        /// nothing else. The gold ends sit 2 and 4 below mixedLootRegular's 9 to 15, and both food
        /// ends sit 2 below its 6 to 9.
        /// </summary>
        public static LootTableEntry mixedLootSmall = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 7,
            deltaGoldMax = 11,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 4,
            deltaFoodMax = 7,
            deltaFoodCenter = 0,

            PAmmo = 0.35f,
            deltaAmmoMin = 4,
            deltaAmmoMax = 7,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Same chances as mixedLootHardPirate: gold and food 1, ammo 0.5, spell charge 0.4, and
        /// weapon and magic item 0.45. The ranges differ: gold 20 to 30, food 9 to 19, ammo 4 to 25
        /// and spell charge 1 to 4. The ammo ends differ by a factor of 6.25 (25 over 4), the
        /// widest spread of any ammo range.
        /// </summary>
        public static LootTableEntry hardShipWeaponLootPirate = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 20,
            deltaGoldMax = 30,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 9,
            deltaFoodMax = 19,
            deltaFoodCenter = 0,

            PAmmo = 0.5f,
            deltaAmmoMin = 4,
            deltaAmmoMax = 25,
            deltaAmmoCenter = 0,

            PSpellCharge = 0.4f,
            deltaSpellChargeMin = 1,
            deltaSpellChargeMax = 4,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0.45f,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0.45f,
            deltaMagicItemMin = 1,
            deltaMagicItemMax = 1,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Gives nothing but crew: PCrew is 1, both crew ends are 1, and every other field is 0. It
        /// is the only preset outside the port traders with a non-zero crew value.
        /// </summary>
        public static LootTableEntry gainOneCrew = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 1,
            deltaCrewMin = 1,
            deltaCrewMax = 1,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// One of three sparse presets that make one kind certain and leave the other two at chance
        /// 0.25. Here ammo is certain with 4 to 7, while gold (3 to 7) and food (2 to 5) each have
        /// chance 0.25.
        /// </summary>
        public static LootTableEntry sparseLootAmmo = new LootTableEntry {
            PGold = 0.25f,
            deltaGoldMin = 3,
            deltaGoldMax = 7,
            deltaGoldCenter = 0,

            PFood = 0.25f,
            deltaFoodMin = 2,
            deltaFoodMax = 5,
            deltaFoodCenter = 0,

            PAmmo = 1,
            deltaAmmoMin = 4,
            deltaAmmoMax = 7,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Gold is certain at 9 to 15, the same range as mixedLootRegular, while food 2 to 5 and
        /// ammo 3 to 6 sit at 0.25. Its side ammo range of 3 to 6 differs from sparseLootAmmo's
        /// certain 4 to 7.
        /// </summary>
        public static LootTableEntry sparseLootGold = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 9,
            deltaGoldMax = 15,
            deltaGoldCenter = 0,

            PFood = 0.25f,
            deltaFoodMin = 2,
            deltaFoodMax = 5,
            deltaFoodCenter = 0,

            PAmmo = 0.25f,
            deltaAmmoMin = 3,
            deltaAmmoMax = 6,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Food is certain at 6 to 9, matching mixedLootRegular's food. Gold 3 to 7 and ammo 3 to 6
        /// sit at 0.25, reusing the side ranges of the other two sparse presets.
        /// </summary>
        public static LootTableEntry sparseLootFood = new LootTableEntry {
            PGold = 0.25f,
            deltaGoldMin = 3,
            deltaGoldMax = 7,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 6,
            deltaFoodMax = 9,
            deltaFoodCenter = 0,

            PAmmo = 0.25f,
            deltaAmmoMin = 3,
            deltaAmmoMax = 6,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Base trader stock: gold chance 0 (written 0.00f, the same value as 0), with food 20 to
        /// 40, ammo 20 to 30, spell charge 5 to 7, crew 2 to 4, two special weapons and two magic
        /// items, all at chance 1. PHasRepairs is 1. The three trader variants below change only
        /// the weapon and magic item ranges.
        /// </summary>
        public static LootTableEntry portTraderRegular = new LootTableEntry {
            PGold = 0.00f,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 20,
            deltaFoodMax = 40,
            deltaFoodCenter = 0,

            PAmmo = 1f,
            deltaAmmoMin = 20,
            deltaAmmoMax = 30,
            deltaAmmoCenter = 0,

            PSpellCharge = 1,
            deltaSpellChargeMin = 5,
            deltaSpellChargeMax = 7,
            deltaSpellChargeCenter = 0,

            PCrew = 1,
            deltaCrewMin = 2,
            deltaCrewMax = 4,

            PSpecialWeapon = 1,
            deltaSWeaponMin = 2,
            deltaSWeaponMax = 2,

            PMagicItem = 1,
            deltaMagicItemMin = 2,
            deltaMagicItemMax = 2,

            PHasRepairs = 1,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Identical to portTraderRegular except that magic items run 3 to 4 instead of 2 to 2.
        /// </summary>
        public static LootTableEntry portTraderMoarMagic = new LootTableEntry {
            PGold = 0.00f,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 20,
            deltaFoodMax = 40,
            deltaFoodCenter = 0,

            PAmmo = 1f,
            deltaAmmoMin = 20,
            deltaAmmoMax = 30,
            deltaAmmoCenter = 0,

            PSpellCharge = 1,
            deltaSpellChargeMin = 5,
            deltaSpellChargeMax = 7,
            deltaSpellChargeCenter = 0,

            PCrew = 1,
            deltaCrewMin = 2,
            deltaCrewMax = 4,

            PSpecialWeapon = 1,
            deltaSWeaponMin = 2,
            deltaSWeaponMax = 2,

            PMagicItem = 1,
            deltaMagicItemMin = 3,
            deltaMagicItemMax = 4,

            PHasRepairs = 1,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Identical to portTraderRegular except that special weapons run 3 to 4 instead of 2 to 2;
        /// magic items stay at 2.
        /// </summary>
        public static LootTableEntry portTraderMoarWeapons = new LootTableEntry {
            PGold = 0.00f,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 20,
            deltaFoodMax = 40,
            deltaFoodCenter = 0,

            PAmmo = 1f,
            deltaAmmoMin = 20,
            deltaAmmoMax = 30,
            deltaAmmoCenter = 0,

            PSpellCharge = 1,
            deltaSpellChargeMin = 5,
            deltaSpellChargeMax = 7,
            deltaSpellChargeCenter = 0,

            PCrew = 1,
            deltaCrewMin = 2,
            deltaCrewMax = 4,

            PSpecialWeapon = 1,
            deltaSWeaponMin = 3,
            deltaSWeaponMax = 4,

            PMagicItem = 1,
            deltaMagicItemMin = 2,
            deltaMagicItemMax = 2,

            PHasRepairs = 1,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Sets both special weapons and magic items to exactly 3, with equal ends, where the
        /// MoarMagic and MoarWeapons variants use 3 to 4 for one of them. The rest matches
        /// portTraderRegular. portTradersHaven keeps these two 3s but widens ammo to 20 to 40 and
        /// spell charge to 4 to 10, and sets pCursedCompass to 1.
        /// </summary>
        public static LootTableEntry portTraderMoarEverything = new LootTableEntry {
            PGold = 0.00f,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 20,
            deltaFoodMax = 40,
            deltaFoodCenter = 0,

            PAmmo = 1f,
            deltaAmmoMin = 20,
            deltaAmmoMax = 30,
            deltaAmmoCenter = 0,

            PSpellCharge = 1,
            deltaSpellChargeMin = 5,
            deltaSpellChargeMax = 7,
            deltaSpellChargeCenter = 0,

            PCrew = 1,
            deltaCrewMin = 2,
            deltaCrewMax = 4,

            PSpecialWeapon = 1,
            deltaSWeaponMin = 3,
            deltaSWeaponMax = 3,

            PMagicItem = 1,
            deltaMagicItemMin = 3,
            deltaMagicItemMax = 3,

            PHasRepairs = 1,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// First of a small, medium and large gold series: gold is certain at 5 to 8 and all else
        /// is 0. The tiers step 5 to 8, 10 to 15 and 16 to 24, so they do not overlap and each
        /// midpoint (6.5, 12.5, 20) is above the last.
        /// </summary>
        public static LootTableEntry smallGoldAmount = new LootTableEntry {
            PGold = 1f,
            deltaGoldMin = 5,
            deltaGoldMax = 8,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Medium gold tier at 10 to 15. mediumMixedAmount, mediumGoldAmountKarmaBonus and
        /// poiCratesLoot use this same gold range.
        /// </summary>
        public static LootTableEntry mediumGoldAmount = new LootTableEntry {
            PGold = 1f,
            deltaGoldMin = 10,
            deltaGoldMax = 15,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Large gold tier at 16 to 24, a span of 8. largeGoldAmountRisk, largeMixedAmount and
        /// largeGoldAmountKarmaBonus repeat this range.
        /// </summary>
        public static LootTableEntry largeGoldAmount = new LootTableEntry {
            PGold = 1f,
            deltaGoldMin = 16,
            deltaGoldMax = 24,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Same gold as largeGoldAmount, with pRiskOfSickness 0.5 as the single difference between
        /// the two.
        /// </summary>
        public static LootTableEntry largeGoldAmountRisk = new LootTableEntry {
            PGold = 1f,
            deltaGoldMin = 16,
            deltaGoldMax = 24,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0.5f
        };

        /// <summary>
        /// First of an ammo-only series, certain at each tier: 4 to 7 here, then 8 to 12 and 14 to
        /// 18. The small tier's range equals the 0.35-chance ammo range of mixedLootRegular.
        /// </summary>
        public static LootTableEntry smallAmmoAmount = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 1,
            deltaAmmoMin = 4,
            deltaAmmoMax = 7,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Medium ammo tier at 8 to 12. It starts one above the small tier's upper end of 7, so the
        /// tiers do not overlap.
        /// </summary>
        public static LootTableEntry mediumAmmoAmount = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 1,
            deltaAmmoMin = 8,
            deltaAmmoMax = 12,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Large ammo tier at 14 to 18, leaving a gap after the medium tier's 12. Its midpoint of
        /// 16 is 10.5 above the small tier's 5.5.
        /// </summary>
        public static LootTableEntry largeAmmoAmount = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 1,
            deltaAmmoMin = 14,
            deltaAmmoMax = 18,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// First of a food-only series, certain at each tier: 5 to 8 here, then 10 to 14 and 16 to
        /// 22. smallFoodAmountKarmaBonus is close but not equal, with an upper end of 7.
        /// </summary>
        public static LootTableEntry smallFoodAmount = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 5,
            deltaFoodMax = 8,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Medium food tier at 10 to 14. mediumFoodAmountKarmaBonus starts one lower, at 9.
        /// </summary>
        public static LootTableEntry mediumFoodAmount = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 10,
            deltaFoodMax = 14,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Large food tier at 16 to 22, a span of 6. largeFoodAmountRisk repeats it, and
        /// largeFoodAmountKarmaBonus starts one lower, at 15.
        /// </summary>
        public static LootTableEntry largeFoodAmount = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 16,
            deltaFoodMax = 22,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Same food as largeFoodAmount plus pRiskOfSickness 0.5, the same risk value as
        /// largeGoldAmountRisk.
        /// </summary>
        public static LootTableEntry largeFoodAmountRisk = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 16,
            deltaFoodMax = 22,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0.5f
        };

        /// <summary>
        /// First of a mixed series whose chances stay fixed across tiers (gold 1, food 0.75, ammo
        /// 0.35) while only the ranges grow. The small tier has gold 5 to 8 (as in
        /// smallGoldAmount), food 5 to 10 and ammo 3 to 6.
        /// </summary>
        public static LootTableEntry smallMixedAmount = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 5,
            deltaGoldMax = 8,
            deltaGoldCenter = 0,

            PFood = 0.75f,
            deltaFoodMin = 5,
            deltaFoodMax = 10,
            deltaFoodCenter = 0,

            PAmmo = 0.35f,
            deltaAmmoMin = 3,
            deltaAmmoMax = 6,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Medium mixed tier: gold 10 to 15 (as in mediumGoldAmount), food 7 to 11 and ammo 7 to
        /// 10. The food range overlaps the small tier's 5 to 10, while ammo starts one above the
        /// small tier's 6.
        /// </summary>
        public static LootTableEntry mediumMixedAmount = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 10,
            deltaGoldMax = 15,
            deltaGoldCenter = 0,

            PFood = 0.75f,
            deltaFoodMin = 7,
            deltaFoodMax = 11,
            deltaFoodCenter = 0,

            PAmmo = 0.35f,
            deltaAmmoMin = 7,
            deltaAmmoMax = 10,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Large mixed tier: gold 16 to 24 (as in largeGoldAmount), food 10 to 16 and ammo 11 to
        /// 14. Food again overlaps the medium tier's 7 to 11, and ammo starts one above the medium
        /// tier's 10.
        /// </summary>
        public static LootTableEntry largeMixedAmount = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 16,
            deltaGoldMax = 24,
            deltaGoldCenter = 0,

            PFood = 0.75f,
            deltaFoodMin = 10,
            deltaFoodMax = 16,
            deltaFoodCenter = 0,

            PAmmo = 0.35f,
            deltaAmmoMin = 11,
            deltaAmmoMax = 14,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Every kind it gives is certain but small: gold 3 to 7, food 3 to 5 and ammo 2 to 4. Each
        /// upper end here is below the matching lower end of nonPoiCratesLootRisk: 7 &lt; 8, 5 &lt;
        /// 7 and 4 &lt; 5.
        /// </summary>
        public static LootTableEntry cratesLootSmall = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 3,
            deltaGoldMax = 7,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 3,
            deltaFoodMax = 5,
            deltaFoodCenter = 0,

            PAmmo = 1f,
            deltaAmmoMin = 2,
            deltaAmmoMax = 4,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Exactly one special weapon at chance 1 and nothing else. portTutorial holds identical
        /// values as a separate object.
        /// </summary>
        public static LootTableEntry tradeOneWeapon = new LootTableEntry {
            PGold = 0f,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 1,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Exactly one magic item at chance 1 and nothing else. poiMagicItemLoot has the same
        /// values, and poiMagicItemLootPiratesCove adds pMonsterMash 1 to them.
        /// </summary>
        public static LootTableEntry tradeOneMagicItem = new LootTableEntry {
            PGold = 0.00f,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 1,
            deltaMagicItemMin = 1,
            deltaMagicItemMax = 1,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };
        
        /// <summary>
        /// Exactly one unit of ammo, with both ends at 1 and chance 1. It is the smallest non-zero
        /// ammo range in the class.
        /// </summary>
        public static LootTableEntry tradeOneSingleCannonball = new LootTableEntry {
            PGold = 0.00f,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 1,
            deltaAmmoMin = 1,
            deltaAmmoMax = 1,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Food-only and certain at 5 to 7, one narrower at the top than smallFoodAmount's 5 to 8.
        /// Together with the two presets below, it forms a food series of 5 to 7, 9 to 14 and 15 to
        /// 22.
        /// </summary>
        public static LootTableEntry smallFoodAmountKarmaBonus = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 5,
            deltaFoodMax = 7,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Food 9 to 14 at chance 1, a span of 5 with midpoint 11.5. mediumFoodAmount's 10 to 14 is
        /// one narrower at the bottom.
        /// </summary>
        public static LootTableEntry mediumFoodAmountKarmaBonus = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 9,
            deltaFoodMax = 14,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Food 15 to 22 at chance 1. Its span is 7, against largeFoodAmount's 6, because the lower
        /// end is 15 rather than 16.
        /// </summary>
        public static LootTableEntry largeFoodAmountKarmaBonus = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 15,
            deltaFoodMax = 22,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Gold-only and certain at 5 to 8. Every field equals smallGoldAmount (1 and 1f are the
        /// same float), just as the two gold presets below equal their plain counterparts.
        /// </summary>
        public static LootTableEntry smallGoldAmountKarmaBonus = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 5,
            deltaGoldMax = 8,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Gold 10 to 15 at chance 1, the same values as mediumGoldAmount.
        /// </summary>
        public static LootTableEntry mediumGoldAmountKarmaBonus = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 10,
            deltaGoldMax = 15,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Gold 16 to 24 at chance 1, the same values as largeGoldAmount.
        /// </summary>
        public static LootTableEntry largeGoldAmountKarmaBonus = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 16,
            deltaGoldMax = 24,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Repair-only: pShipRepairHP is 1 with 0.08 to 0.12 (midpoint 0.10), while PHasRepairs
        /// stays 0. tinyRepairAmount holds the same numbers.
        /// </summary>
        public static LootTableEntry smallRepairAmount = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 1,
            deltaShipRepairHPMin = 0.08f,
            deltaShipRepairHPMax = 0.12f,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Repair 0.13 to 0.20 at chance 1, with midpoint 0.165. Its lower end sits 0.01 above the
        /// small tier's upper 0.12.
        /// </summary>
        public static LootTableEntry mediumRepairAmount = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 1,
            deltaShipRepairHPMin = 0.13f,
            deltaShipRepairHPMax = 0.20f,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Repair 0.22 to 0.28 at chance 1, with midpoint 0.25 and span 0.06. It leaves a 0.02 gap
        /// above the medium tier's 0.20.
        /// </summary>
        public static LootTableEntry largeRepairAmount = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 1,
            deltaShipRepairHPMin = 0.22f,
            deltaShipRepairHPMax = 0.28f,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Every field equals smallRepairAmount (0.08 to 0.12 at chance 1), yet it is a separate
        /// object, so changing one leaves the other as it was.
        /// </summary>
        public static LootTableEntry tinyRepairAmount = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 1,
            deltaShipRepairHPMin = 0.08f,
            deltaShipRepairHPMax = 0.12f,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Gold only, with both ends at 100 and chance 1, the largest gold value in the class. With
        /// equal ends, the range has no spread.
        /// </summary>
        public static LootTableEntry orloggLoot = new LootTableEntry {
            PGold = 1f,
            deltaGoldMin = 100,
            deltaGoldMax = 100,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Same values as orloggLoot: gold fixed at 100 and nothing else.
        /// </summary>
        public static LootTableEntry ghostShipLoot = new LootTableEntry {
            PGold = 1f,
            deltaGoldMin = 100,
            deltaGoldMax = 100,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        // POI
        public static LootTableEntry poiCratesLoot = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 10,
            deltaGoldMax = 15,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 10,
            deltaFoodMax = 18,
            deltaFoodCenter = 0,

            PAmmo = 1f,
            deltaAmmoMin = 6,
            deltaAmmoMax = 9,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Extends poiCratesLoot (gold 10 to 15, food 10 to 18, ammo 6 to 9, all certain) with a
        /// 0.27777 chance for one special weapon and pRiskOfSickness 0.5.
        /// </summary>
        public static LootTableEntry poiCratesLootRisk = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 10,
            deltaGoldMax = 15,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 10,
            deltaFoodMax = 18,
            deltaFoodCenter = 0,

            PAmmo = 1f,
            deltaAmmoMin = 6,
            deltaAmmoMax = 9,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0.27777f,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0.5f
        };

        /// <summary>
        /// Smaller counterpart of poiCratesLootRisk: gold 8 to 12, food 7 to 13 and ammo 5 to 7,
        /// all certain, plus one weapon at 0.16667 and sickness risk 0.5. Each lower end is below
        /// the POI version's (8 vs 10, 7 vs 10, 5 vs 6).
        /// </summary>
        public static LootTableEntry nonPoiCratesLootRisk = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 8,
            deltaGoldMax = 12,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 7,
            deltaFoodMax = 13,
            deltaFoodCenter = 0,

            PAmmo = 1f,
            deltaAmmoMin = 5,
            deltaAmmoMax = 7,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0.16667f,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0.5f
        };

        /// <summary>
        /// Food only, certain at 35 to 45, the highest food values in the class. poiFoodLootRisk
        /// differs only by adding pRiskOfSickness 0.5.
        /// </summary>
        public static LootTableEntry poiFoodLoot = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 35,
            deltaFoodMax = 45,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Same food as poiFoodLoot plus pRiskOfSickness 0.5.
        /// </summary>
        public static LootTableEntry poiFoodLootRisk = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 35,
            deltaFoodMax = 45,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0.5f
        };

        /// <summary>
        /// Gold only, certain at 40 to 45 (midpoint 42.5). poiGoldLootRisk repeats it with sickness
        /// risk 0.5, and swordFightReward2 holds the same values.
        /// </summary>
        public static LootTableEntry poiGoldLoot = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 40,
            deltaGoldMax = 45,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Same gold as poiGoldLoot plus pRiskOfSickness 0.5.
        /// </summary>
        public static LootTableEntry poiGoldLootRisk = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 40,
            deltaGoldMax = 45,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0.5f
        };

        /// <summary>
        /// One special weapon for certain, plus ammo 5 to 8 at chance 0.75. That 0.75 is the only
        /// ammo chance strictly between 0.5 and 1 in the class.
        /// </summary>
        public static LootTableEntry poiWeaponsLoot = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0.75f,
            deltaAmmoMin = 5,
            deltaAmmoMax = 8,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 1,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// One magic item at chance 1 and nothing else; its values equal tradeOneMagicItem.
        /// </summary>
        public static LootTableEntry poiMagicItemLoot = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 1,
            deltaMagicItemMin = 1,
            deltaMagicItemMax = 1,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// poiMagicItemLoot plus pMonsterMash 1, the only preset where that field is non-zero.
        /// </summary>
        public static LootTableEntry poiMagicItemLootPiratesCove = new LootTableEntry {
            PGold = 0,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 1,
            deltaMagicItemMin = 1,
            deltaMagicItemMax = 1,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 1,
            pShield = 0,
            pRiskOfSickness = 0
        };

        // wreck loot
        public static LootTableEntry shipwreckLootRisk = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 18,
            deltaGoldMax = 29,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0.333f,
            deltaAmmoMin = 3,
            deltaAmmoMax = 9,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0.5f,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0.333f,
            deltaMagicItemMin = 1,
            deltaMagicItemMax = 1,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0.7f
        };

        // port traders haven
        public static LootTableEntry portTradersHaven = new LootTableEntry {
            PGold = 0.00f,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 1,
            deltaFoodMin = 20,
            deltaFoodMax = 40,
            deltaFoodCenter = 0,

            PAmmo = 1f,
            deltaAmmoMin = 20,
            deltaAmmoMax = 40,
            deltaAmmoCenter = 0,

            PSpellCharge = 1,
            deltaSpellChargeMin = 4,
            deltaSpellChargeMax = 10,
            deltaSpellChargeCenter = 0,

            PCrew = 1,
            deltaCrewMin = 2,
            deltaCrewMax = 4,

            PSpecialWeapon = 1,
            deltaSWeaponMin = 3,
            deltaSWeaponMax = 3,

            PMagicItem = 1,
            deltaMagicItemMin = 3,
            deltaMagicItemMax = 3,

            PHasRepairs = 1,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 1,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        // TUTORIAL-LOOT
        public static LootTableEntry swordFightReward1 = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 15,
            deltaGoldMax = 20,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        // TUTORIAL-LOOT
        public static LootTableEntry swordFightReward2 = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 40,
            deltaGoldMax = 45,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        // TUTORIAL-LOOT
        public static LootTableEntry swordFightReward3 = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 40,
            deltaGoldMax = 45,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 1,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// Gold fixed at 75, with both ends equal, and nothing else. It sits between the POI gold
        /// range of 40 to 45 and orloggLoot's 100.
        /// </summary>
        public static LootTableEntry poiLootTutorial = new LootTableEntry {
            PGold = 1,
            deltaGoldMin = 75,
            deltaGoldMax = 75,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 0,
            deltaSWeaponMin = 0,
            deltaSWeaponMax = 0,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };

        /// <summary>
        /// One special weapon for certain and nothing else, unlike portTraderRegular, which stocks
        /// every kind except gold. Its values equal tradeOneWeapon.
        /// </summary>
        public static LootTableEntry portTutorial = new LootTableEntry {
            PGold = 0.00f,
            deltaGoldMin = 0,
            deltaGoldMax = 0,
            deltaGoldCenter = 0,

            PFood = 0,
            deltaFoodMin = 0,
            deltaFoodMax = 0,
            deltaFoodCenter = 0,

            PAmmo = 0,
            deltaAmmoMin = 0,
            deltaAmmoMax = 0,
            deltaAmmoCenter = 0,

            PSpellCharge = 0,
            deltaSpellChargeMin = 0,
            deltaSpellChargeMax = 0,
            deltaSpellChargeCenter = 0,

            PCrew = 0,
            deltaCrewMin = 0,
            deltaCrewMax = 0,

            PSpecialWeapon = 1,
            deltaSWeaponMin = 1,
            deltaSWeaponMax = 1,

            PMagicItem = 0,
            deltaMagicItemMin = 0,
            deltaMagicItemMax = 0,

            PHasRepairs = 0,
            karmaBonus = 0,
            pShipRepairHP = 0,
            deltaShipRepairHPMin = 0,
            deltaShipRepairHPMax = 0,

            pFortunesFriend = 0,
            pCursedCompass = 0,
            pMonsterMash = 0,
            pShield = 0,
            pRiskOfSickness = 0
        };
    }
}
