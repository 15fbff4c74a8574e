/*
 * Defines named bundles of stat modifiers, namely ship perks and difficulty levels. Each is a Perk
 * holding pairs of ModifierType and ModifierValue. ModifierValue stores a single float and
 * converts implicitly to and from float, bool and int, so the tables can mix literals such as 0.2f
 * and -1 with tweak values. ModifierTypeArray lists the modifier kinds for code that walks all of
 * them.
 */
using System.Collections.Generic;

public static class TetraModifier
{
    /// <summary>
    /// Wraps one float. A bool is stored as 1 or 0, and an int is widened to float.
    /// </summary>
    public struct ModifierValue
    {
        private float value;

        public ModifierValue(float value)
        {
            this.value = value;
        }

        public ModifierValue(bool value)
        {
            this.value = value ? 1.0f : 0.0f;
        }

        public ModifierValue(int value)
        {
            this.value = value;
        }

        public static implicit operator ModifierValue(float value)
        {
            return new ModifierValue(value);
        }

        public static implicit operator ModifierValue(bool value)
        {
            return new ModifierValue(value);
        }

        public static implicit operator ModifierValue(int value)
        {
            return new ModifierValue(value);
        }

        public static implicit operator float(ModifierValue value)
        {
            return value.value;
        }

        public static implicit operator bool(ModifierValue value)
        {
            // Any positive value reads as true; 0 and negatives read as false, so 0.5 is true and
            // -1 is false.
            return value.value > 0.0f;
        }

        public static implicit operator int(ModifierValue value)
        {
            // The cast truncates toward zero: 2.7 gives 2 and -1.5 gives -1.
            return (int)value.value;
        }

        /// <summary>
        /// Arithmetic works on the raw floats and returns a new value, so true + true gives 2,
        /// which still reads as true.
        /// </summary>
        public static ModifierValue operator +(ModifierValue a, ModifierValue b)
        {
            return new ModifierValue(a.value + b.value);
        }

        public static ModifierValue operator -(ModifierValue a, ModifierValue b)
        {
            return new ModifierValue(a.value - b.value);
        }

        public static ModifierValue operator *(ModifierValue a, ModifierValue b)
        {
            return new ModifierValue(a.value * b.value);
        }
    }

    /// <summary>
    /// The constructor is private, so the static fields below are the only Perk instances.
    /// </summary>
    public sealed class Perk
    {
        public readonly string name;
        /// <summary>
        /// Stored as the array passed to the constructor. A perk declared with no pairs gets an
        /// empty array.
        /// </summary>
        public readonly KeyValuePair<ModifierType, ModifierValue>[] modifiers;

        private Perk(string name, params KeyValuePair<ModifierType, ModifierValue>[] modifiers)
        {
            this.name = name;
            this.modifiers = modifiers;
        }

        /// <summary>
        /// Static field initializers run once, when the class is initialized, so the TweakData
        /// values are read at that moment and later changes to them are not picked up here. The
        /// difficulty perks list the same modifier kinds with signed fractions, for example FoodMul
        /// 0.4 on Easy, 0.2 on Normal and -0.2 on VeryHard. DesignersCut passes no pairs, so its
        /// modifiers array is empty. CrewAdd -1 goes through the int conversion.
        /// </summary>
        public static Perk
            FortunesFriend = new Perk("Perk/FortunesFriend",
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.GoldLootMul, 0.2f)
            ),
            LittleHauler = new Perk("Perk/LittleHauler",
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.FoodAdd, GameParameters.TweakData.shipPerk_LittleHauler_FoodAdd)
            ),
            BlackNelly = new Perk("Perk/BlackNelly",
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.AmmoAdd, GameParameters.TweakData.shipPerk_BlackNelly_AmmoAdd)
            ),
            Dragon = new Perk("Perk/Dragon",
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.FireRiskMul, GameParameters.TweakData.shipPerk_Dragon_FireRiskMul),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.AmmoMul, GameParameters.TweakData.shipPerk_Dragon_AmmoMul)
            ),
            LoneWolf = new Perk("Perk/LoneWolf",
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.ShipHpAdd, GameParameters.TweakData.shipPerk_LoneWolf_ShipHpAdd),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.CrewAdd, GameParameters.TweakData.shipPerk_LoneWolf_CrewAdd)
            ),
            BigBertha = new Perk("Perk/BigBertha",
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.CrewAdd, GameParameters.TweakData.shipPerk_BigBertha_CrewAdd),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.FoodMul, GameParameters.TweakData.shipPerk_BigBertha_FoodMul)
            ),
            GhostShip = new Perk("Perk/GhostShip",
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.CrewAdd, GameParameters.TweakData.shipPerk_GhostShip_CrewAdd)
            ),
            GameDifficultyEasy = new Perk("GameDifficulty/Easy",
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.FoodMul, 0.4f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.FireRiskMul, -0.5f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.CannonDamageMul, 0.4f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.EnemyCannonDamageMul, -0.4f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.AmmoLootMul, 0.25f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.FoodLootMul, 0.4f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.GoldLootMul, 0.4f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.SpellChargeLootMul, 0.4f)
            ),
            GameDifficultyNormal = new Perk("GameDifficulty/Normal",
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.FoodMul, 0.2f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.FireRiskMul, -0.25f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.CannonDamageMul, 0.2f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.EnemyCannonDamageMul, -0.2f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.AmmoLootMul, 0.25f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.FoodLootMul, 0.2f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.GoldLootMul, 0.2f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.SpellChargeLootMul, 0.2f)
            ),
            GameDifficultyDesignersCut = new Perk("GameDifficulty/DesignersCut"
            ),
            GameDifficultyVeryHard = new Perk("GameDifficulty/VeryHard",
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.FoodMul, -0.2f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.FireRiskMul, 0.25f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.CannonDamageMul, -0.2f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.EnemyCannonDamageMul, 0.2f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.AmmoLootMul, 0.0f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.FoodLootMul, -0.2f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.GoldLootMul, -0.25f),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.CrewAdd, -1),
                new KeyValuePair<ModifierType, ModifierValue>(ModifierType.SpellChargeLootMul, 0.0f)
            );
    }

    /// <summary>
    /// Explicit numbers fix each member's integer value. Most stats come as a Mul and Add pair,
    /// while cannon damage, enemy cannon damage and the loot kinds only have Mul.
    /// </summary>
    public enum ModifierType
    {
        ShipHpMul = 0,
        ShipHpAdd = 1,
        AmmoMul = 2,
        AmmoAdd = 3,
        FoodMul = 4,
        FoodAdd = 5,
        GoldMul = 6,
        GoldAdd = 7,
        SpellChargeMul = 8,
        SpellChargeAdd = 9,
        CrewMul = 10,
        CrewAdd = 11,
        FireRiskMul = 12,
        FireRiskAdd = 13,
        CannonDamageMul = 14,
        AmmoLootMul = 15,
        FoodLootMul = 16,
        GoldLootMul = 17,
        SpellChargeLootMul = 18,
        EnemyCannonDamageMul = 19
    }

    /// <summary>
    /// Built once, when the class is initialized, by TetraHelpers.EnumToArray.
    /// </summary>
    public static readonly ModifierType[] ModifierTypeArray = TetraHelpers.EnumToArray<ModifierType>();
}
