/*
 * Holds the game's global state and its fixed lookup tables in one static class. The static
 * constructor runs once on first use, after every field initializer, and builds the shared
 * session, resets it, creates the encounter factory, validates generated ship-view data and turns
 * on the visual error logger. Most fields are read-only tables: player ship definitions with
 * costs, unlock goals and perks, cached enum arrays, point-of-interest encounter types with their
 * per-map counts and icon prefabs, and localization keys for encounters, ship classes, ships and
 * factions. ResetPlaythrough can be called again later to start a new playthrough on the same
 * session.
 */
using System.Collections.Generic;
using UnityEngine;

using static GameParameters.TweakData;


public static class GameData
{
    /// <summary>
    /// The one shared session object, created in the static constructor; ResetPlaythrough calls
    /// ResetPlaythroughData on it rather than replacing it, so references held elsewhere keep
    /// pointing at the current session.
    /// </summary>
    public static GameDataSession session;

    /// <summary>
    /// Rebuilt by every ResetPlaythrough from GameParameters.EncounterData.encounters; code that
    /// keeps the old instance across a reset keeps working with the previous factory, not the new
    /// one.
    /// </summary>
    public static encounters4.EncounterFactory encounters4Factory;

    /// <summary>
    /// Eleven outcomes in a fixed sequence, the first seven before the optional interaction
    /// outcomes; readonly stops the field being reassigned, but the array elements can still be
    /// written.
    /// </summary>
    public static readonly EncounterOutcome[] EncounterOutcomeChoiceOrder = new[]
    {
        EncounterOutcome.Attack,
        EncounterOutcome.Avoid,
        EncounterOutcome.Ignore,
        EncounterOutcome.Loot,
        EncounterOutcome.Repair,
        EncounterOutcome.Trade,
        EncounterOutcome.WhiteFlag,

        // Optional outcomes for interacting with encounter
        EncounterOutcome.Decline,
        EncounterOutcome.AcceptTradeOffer,
        EncounterOutcome.RefuseTradeOffer,
        EncounterOutcome.DeclineTradeOffer,
    };

    /// <summary>
    /// Definition of each player ship, ten entries keyed by id including Invalid. Unlock costs come
    /// from TweakData constants imported by the using static directive, except Invalid, Wreck and
    /// GhostShip, which cost 0. powerRank follows the class: 2 for C, 3 for B, 4 for A, 5 for S, 0
    /// for Invalid. Several ships reuse another exterior prefab, such as Black Nelly with the
    /// Little Hauler one and Dragon and Dread Knot with the Lone Wolf one, but each valid ship has
    /// its own map prefab. Unlock predicates take a ship id first; most pass Invalid, while Dragon,
    /// Dread Knot and Big Bertha name specific ships.
    /// </summary>
    public static readonly Dictionary<TetraPlayerShipId, TetraPlayerShipData> PlayerShips = new Dictionary<TetraPlayerShipId, TetraPlayerShipData>()
    {
        { TetraPlayerShipId.Invalid       , new TetraPlayerShipData() { name = "INVALID", shipClass = TetraPlayerShipClass.Invalid, goldstashCost = 0, powerRank = 0, prefabName = "ShipExteriors/ShipWreckCOMBINED"     , prefabNameMap = "TetraMap/ShipsPlayer/MapShipWreck"     , shipUnlockPredicates = new ShipUnlock.ShipUnlockPredicate[]{ }, shipPerks = new TetraModifier.Perk[]{ }, firstTimeSpecialNarrativeId = "" }},
        { TetraPlayerShipId.Wreck         , new TetraPlayerShipData() { name = "Wreck"           , shipClass = TetraPlayerShipClass.ClassC, goldstashCost = 0                                                            , powerRank = 2, prefabName = "ShipExteriors/ShipWreckCOMBINED"     , prefabNameMap = "TetraMap/ShipsPlayer/MapShipWreck"     , shipUnlockPredicates = new ShipUnlock.ShipUnlockPredicate[]{ }, shipPerks = new TetraModifier.Perk[]{ }, firstTimeSpecialNarrativeId = "StorySpecial_firsttimeplayer" }},
        { TetraPlayerShipId.LittleHauler  , new TetraPlayerShipData() { name = "Little Hauler"   , shipClass = TetraPlayerShipClass.ClassC, goldstashCost = shipUnlock_LittleHauler_UnlockCost                           , powerRank = 2, prefabName = "ShipExteriors/ShipLittleHaulerCOMBINED", prefabNameMap = "TetraMap/ShipsPlayer/MapShipLittleHauler", shipUnlockPredicates = new ShipUnlock.ShipUnlockPredicate[]
        {
            new ShipUnlock.NumEncountersReached(TetraPlayerShipId.Invalid, EncounterType.Port, shipUnlock_LittleHauler_Goal1_numVisitPort),
            new ShipUnlock.NumShipsSunk(TetraPlayerShipId.Invalid, EncounterFaction.Pirate, shipUnlock_LittleHauler_Goal2_numPiratesToSink),
            new ShipUnlock.NumCargoPurchased(TetraPlayerShipId.Invalid, Inventory.CargoType.Food, shipUnlock_LittleHauler_Goal3_foodToBuy),
        }, shipPerks = new TetraModifier.Perk[]{TetraModifier.Perk.LittleHauler }, firstTimeSpecialNarrativeId = "StorySpecial_firsttimeLittleHauler"}},
        { TetraPlayerShipId.BlackNelly    , new TetraPlayerShipData() { name = "Black Nelly"      , shipClass = TetraPlayerShipClass.ClassC, goldstashCost = shipUnlock_BlackNelly_UnlockCost                             , powerRank = 2, prefabName = "ShipExteriors/ShipLittleHaulerCOMBINED" , prefabNameMap = "TetraMap/ShipsPlayer/MapShipBlackNelly" , shipUnlockPredicates = new ShipUnlock.ShipUnlockPredicate[]
        {
            new ShipUnlock.NumCargoStolen(TetraPlayerShipId.Invalid, Inventory.CargoType.Gold, shipUnlock_BlackNelly_Goal1_goldToSteal),
            new ShipUnlock.NumCargoStolen(TetraPlayerShipId.Invalid, Inventory.CargoType.Food, shipUnlock_BlackNelly_Goal2_foodToSteal),
            new ShipUnlock.NumShipsSunk(TetraPlayerShipId.Invalid, EncounterFaction.Civilian, shipUnlock_BlackNelly_Goal3_shipsToSink),
        }, shipPerks = new TetraModifier.Perk[]{TetraModifier.Perk.BlackNelly } , firstTimeSpecialNarrativeId = "StorySpecial_firsttimeBlackJack"}},
        { TetraPlayerShipId.Dragon        , new TetraPlayerShipData() { name = "Dragon"           , shipClass = TetraPlayerShipClass.ClassB, goldstashCost = shipUnlock_Dragon_UnlockCost                                , powerRank = 3, prefabName = "ShipExteriors/ShipLoneWolfCOMBINED"     , prefabNameMap = "TetraMap/ShipsPlayer/MapShipDragon"        , shipUnlockPredicates = new ShipUnlock.ShipUnlockPredicate[]
        {
            new ShipUnlock.EquippedInventory(TetraPlayerShipId.BlackNelly, new []{ (Inventory.InventoryType)Inventory.CannonType.Fire_E_Fire, (Inventory.InventoryType)Inventory.VoodooType.GasCloud }),
            new ShipUnlock.ShipRepairHp(TetraPlayerShipId.Wreck, shipUnlock_Dragon_Goal2_healthToRepair),
            new ShipUnlock.NumMapsTravelled(TetraPlayerShipId.LittleHauler, shipUnlock_Dragon_Goal3_weeksToTravel),
        }, shipPerks = new TetraModifier.Perk[]{TetraModifier.Perk.Dragon }, firstTimeSpecialNarrativeId = "StorySpecial_firsttimeNorseDragon"}},
        { TetraPlayerShipId.LoneWolf      , new TetraPlayerShipData() { name = "Lone Wolf"        , shipClass = TetraPlayerShipClass.ClassB, goldstashCost = shipUnlock_LoneWolf_UnlockCost                             , powerRank = 3, prefabName = "ShipExteriors/ShipLoneWolfCOMBINED"     , prefabNameMap = "TetraMap/ShipsPlayer/MapShipLoneWolf"      , shipUnlockPredicates = new ShipUnlock.ShipUnlockPredicate[]
        {
            new ShipUnlock.NumCargoStolen(TetraPlayerShipId.Invalid, Inventory.CargoType.Gold, shipUnlock_LoneWolf_TempGoal_GoldToSteal),
            new ShipUnlock.NumShipsSunk(TetraPlayerShipId.Invalid, EncounterFaction.Pirate, shipUnlock_LoneWolf_Goal2_battlesToWin),
        }, shipPerks = new TetraModifier.Perk[]{TetraModifier.Perk.LoneWolf }, firstTimeSpecialNarrativeId = "StorySpecial_firsttimeLoneWolf" }},
        { TetraPlayerShipId.DreadKnot     , new TetraPlayerShipData() { name = "Dread Knot"       , shipClass = TetraPlayerShipClass.ClassB, goldstashCost = shipUnlock_DreadKnot_UnlockCost                            , powerRank = 3, prefabName = "ShipExteriors/ShipLoneWolfCOMBINED"     , prefabNameMap = "TetraMap/ShipsPlayer/MapShipDreadKnot"     , shipUnlockPredicates = new ShipUnlock.ShipUnlockPredicate[]
        {
            new ShipUnlock.NumEquippedInventoryWithShip(TetraPlayerShipId.Wreck, Inventory.MainType.Voodoo, shipUnlock_DreadKnot_Goal1_voodoosToInstall),
            new ShipUnlock.NumCannonsFiredInBattlesWon(0),
            new ShipUnlock.SummonKraken(),
        }, shipPerks = new TetraModifier.Perk[]{}, firstTimeSpecialNarrativeId = "StorySpecial_firsttimeDreadKnot" }},
        { TetraPlayerShipId.BigBertha     , new TetraPlayerShipData() { name = "Big Bertha"       , shipClass = TetraPlayerShipClass.ClassA, goldstashCost = shipUnlock_BigBertha_UnlockCost                            , powerRank = 4, prefabName = "ShipExteriors/ShipBigBerthaCOMBINED"   , prefabNameMap = "TetraMap/ShipsPlayer/MapShipBigBertha"     , shipUnlockPredicates = new ShipUnlock.ShipUnlockPredicate[]
        {
            new ShipUnlock.NumCargoPurchased(TetraPlayerShipId.Invalid, Inventory.CargoType.Food, shipUnlock_BigBertha_Goal1_foodToBuy),
            new ShipUnlock.NumEncountersReached(TetraPlayerShipId.DreadKnot, EncounterType.Port, shipUnlock_BigBertha_Goal2_portsToVisit),
            new ShipUnlock.NumCrewSimultaneously(TetraPlayerShipId.LoneWolf, shipUnlock_BigBertha_Goal3_crewToHave),
        }, shipPerks = new TetraModifier.Perk[]{TetraModifier.Perk.BigBertha}, firstTimeSpecialNarrativeId = "StorySpecial_firsttimeBigBertha" }},
        { TetraPlayerShipId.SeaLion       , new TetraPlayerShipData() { name = "Sea Lion"         , shipClass = TetraPlayerShipClass.ClassS, goldstashCost = shipUnlock_SeaLion_UnlockCost                              , powerRank = 5, prefabName = "ShipExteriors/ShipSeaLionCOMBINED"     , prefabNameMap = "TetraMap/ShipsPlayer/MapShipSeaLion"       , shipUnlockPredicates = new ShipUnlock.ShipUnlockPredicate[]
        {
            new ShipUnlock.NumCargoStolen(TetraPlayerShipId.Invalid, Inventory.CargoType.Gold, shipUnlock_SeaLion_Goal1_goldToSteal),
            new ShipUnlock.NumShipsSunk(TetraPlayerShipId.Invalid, EncounterFaction.Invalid, shipUnlock_SeaLion_Goal2_shipsToSink),
            new ShipUnlock.NumEncountersSurvived(TetraPlayerShipId.Invalid, EncounterType.GhostShip, 1),
        }, shipPerks = new TetraModifier.Perk[]{}, firstTimeSpecialNarrativeId = "StorySpecial_firsttimeLionsPride" }},
        { TetraPlayerShipId.GhostShip     , new TetraPlayerShipData() { name = "Ghost Ship"       , shipClass = TetraPlayerShipClass.ClassS, goldstashCost = 0                                                            , powerRank = 5, prefabName = "ShipExteriors/ShipGhostshipCOMBINED"   , prefabNameMap = "TetraMap/ShipsPlayer/MapShipPlayerGhostShip", shipUnlockPredicates = new ShipUnlock.ShipUnlockPredicate[]
        {
            new ShipUnlock.DefeatedGhostShipWithKraken(),
        }, shipPerks = new TetraModifier.Perk[] { TetraModifier.Perk.GhostShip }, firstTimeSpecialNarrativeId = "StorySpecial_firsttimeghostship" }},
    };

    /// <summary>
    /// Enum values materialized once at type initialization by TetraHelpers.EnumToArray, so
    /// iterating them does not rebuild the arrays on each use.
    /// </summary>
    public static readonly TetraPlayerShipId[] tetraPlayerShipIdArray = TetraHelpers.EnumToArray<TetraPlayerShipId>();
    public static readonly EncounterType[]    encounterTypeArray      = TetraHelpers.EnumToArray<EncounterType>();
    public static readonly EncounterFaction[] encounterFactionArray   = TetraHelpers.EnumToArray<EncounterFaction>();

    /// <summary>
    /// The seven point-of-interest encounter types; each of them also has a key in
    /// encounterTypeMinMax and encounterTypeIconPrefabLookup, so a type added here needs entries in
    /// both tables for lookups by these types to find a value.
    /// </summary>
    public static readonly EncounterType[] encounterTypePoiArray = new[]
    {
        EncounterType.Flaskpost,
        EncounterType.LootCargo,
        EncounterType.LootGold,
        EncounterType.LootWeapon,
        EncounterType.LostSailor,
        EncounterType.Shipwreck,
        EncounterType.SwordFight,
    };

    /// <summary>
    /// Maps four cargo types to the modifier type that multiplies their loot; any other cargo type
    /// has no key in this table.
    /// </summary>
    public static readonly Dictionary<Inventory.CargoType, TetraModifier.ModifierType> cargoMulModifierType = new Dictionary<Inventory.CargoType, TetraModifier.ModifierType>()
    {
        { Inventory.CargoType.Ammo,        TetraModifier.ModifierType.AmmoLootMul },
        { Inventory.CargoType.Food,        TetraModifier.ModifierType.FoodLootMul },
        { Inventory.CargoType.Gold,        TetraModifier.ModifierType.GoldLootMul },
        { Inventory.CargoType.SpellCharge, TetraModifier.ModifierType.SpellChargeLootMul },
    };

    /// <summary>
    /// Per point-of-interest type, a pair of int arrays: index 0 is the Min array and index 1 the
    /// Max array from TweakData. Flaskpost has the literal pair {1} and {1}; the other lengths are
    /// set in TweakData. The inner arrays are the TweakData arrays themselves, not copies, so
    /// writing into them changes the shared values.
    /// </summary>
    public static readonly Dictionary<EncounterType, int[][]> encounterTypeMinMax = new Dictionary<EncounterType, int[][]>()
    {
        { EncounterType.Flaskpost, new int[][] { new[]{1,}, new[]{1,}}},
        { EncounterType.LootCargo, new int[][] { mapTweak_cratePoisOnMap_Min, mapTweak_cratePoisOnMap_Max}},
        { EncounterType.LootGold, new int[][] { mapTweak_goldPoisOnMap_Min, mapTweak_goldPoisOnMap_Max}},
        { EncounterType.LootWeapon, new int[][] { mapTweak_cannonPoisOnMap_Min, mapTweak_cannonPoisOnMap_Max}},
        { EncounterType.LostSailor, new int[][] { mapTweak_crewPoisOnMap_Min, mapTweak_crewPoisOnMap_Max}},
        { EncounterType.Shipwreck, new int[][] { mapTweak_shipWrecksPoisOnMap_Min, mapTweak_shipWrecksPoisOnMap_Max}},
        { EncounterType.SwordFight, new int[][] { mapTweak_fencingPoisOnMap_Min, mapTweak_fencingPoisOnMap_Max}},
    };

    /// <summary>
    /// Map icon prefab path for each point-of-interest type plus LootVoodoo, which shares the
    /// LootWeapon icon; eight entries in all.
    /// </summary>
    public static Dictionary<EncounterType, string> encounterTypeIconPrefabLookup = new Dictionary<EncounterType, string>
    {
        { EncounterType.Flaskpost  , "TetraMap/POI/POIBottle" },
        { EncounterType.LootCargo  , "TetraMap/POI/POILootCargo" },
        { EncounterType.LootGold   , "TetraMap/POI/POILootGold" },
        { EncounterType.LootWeapon , "TetraMap/POI/POILootWeapon" },
        { EncounterType.LootVoodoo , "TetraMap/POI/POILootWeapon" },
        { EncounterType.LostSailor , "TetraMap/POI/POILostSailor" },
        { EncounterType.Shipwreck  , "TetraMap/POI/POIShipwreck" },
        { EncounterType.SwordFight , "TetraMap/POI/POIFencing" },
    };

    /// <summary>
    /// Locale keys for Port, Orlogg and GhostShip only; none of the seven point-of-interest types
    /// has a key here.
    /// </summary>
    public static readonly Dictionary<EncounterType, string> poiLocale = new Dictionary<EncounterType, string>
    {
        { EncounterType.Port      , "EncounterType/Port" },
        { EncounterType.Orlogg    , "EncounterType/Orlogg" },
        { EncounterType.GhostShip , "EncounterType/GhostShip" },
    };

    /// <summary>
    /// Standalone key for the any-class case, kept beside the dictionary below whose five keys are
    /// Invalid and the classes A, B, C and S.
    /// </summary>
    public const string playerShipClassLocaleAny = "PlayerShipClass/Any";
    public static readonly Dictionary<TetraPlayerShipClass, string> playerShipClassLocale = new Dictionary<TetraPlayerShipClass, string>
    {
        { TetraPlayerShipClass.Invalid , "PlayerShipClass/Invalid" },
        { TetraPlayerShipClass.ClassA  , "PlayerShipClass/ClassA" },
        { TetraPlayerShipClass.ClassB  , "PlayerShipClass/ClassB" },
        { TetraPlayerShipClass.ClassC  , "PlayerShipClass/ClassC" },
        { TetraPlayerShipClass.ClassS  , "PlayerShipClass/ClassS" },
    };

    public const string playerShipLocaleAny = "PlayerShip/Any";
    /// <summary>
    /// Locale keys for ship names, one per id in PlayerShips, built as the prefix PlayerShip/ plus
    /// the id name; the description and perk tables below repeat the same ten ids under longer
    /// prefixes.
    /// </summary>
    public static readonly Dictionary<TetraPlayerShipId, string> playerShipLocale = new Dictionary<TetraPlayerShipId, string>
    {
        { TetraPlayerShipId.Invalid       , "PlayerShip/Invalid" },
        { TetraPlayerShipId.Wreck         , "PlayerShip/Wreck" },
        { TetraPlayerShipId.LittleHauler  , "PlayerShip/LittleHauler" },
        { TetraPlayerShipId.BlackNelly    , "PlayerShip/BlackNelly" },
        { TetraPlayerShipId.Dragon        , "PlayerShip/Dragon" },
        { TetraPlayerShipId.LoneWolf      , "PlayerShip/LoneWolf" },
        { TetraPlayerShipId.DreadKnot     , "PlayerShip/DreadKnot" },
        { TetraPlayerShipId.BigBertha     , "PlayerShip/BigBertha" },
        { TetraPlayerShipId.SeaLion       , "PlayerShip/SeaLion" },
        { TetraPlayerShipId.GhostShip     , "PlayerShip/GhostShip" },
    };

    /// <summary>
    /// Description keys under PlayerShip/Description/, for the same ten ids.
    /// </summary>
    public static readonly Dictionary<TetraPlayerShipId, string> playerShipDescriptionLocale = new Dictionary<TetraPlayerShipId, string>
    {
        { TetraPlayerShipId.Invalid       , "PlayerShip/Description/Invalid" },
        { TetraPlayerShipId.Wreck         , "PlayerShip/Description/Wreck" },
        { TetraPlayerShipId.LittleHauler  , "PlayerShip/Description/LittleHauler" },
        { TetraPlayerShipId.BlackNelly    , "PlayerShip/Description/BlackNelly" },
        { TetraPlayerShipId.Dragon        , "PlayerShip/Description/Dragon" },
        { TetraPlayerShipId.LoneWolf      , "PlayerShip/Description/LoneWolf" },
        { TetraPlayerShipId.DreadKnot     , "PlayerShip/Description/DreadKnot" },
        { TetraPlayerShipId.BigBertha     , "PlayerShip/Description/BigBertha" },
        { TetraPlayerShipId.SeaLion       , "PlayerShip/Description/SeaLion" },
        { TetraPlayerShipId.GhostShip     , "PlayerShip/Description/GhostShip" },
    };

    /// <summary>
    /// Perk description keys under PlayerShip/PerkDescription/; every id has one, even Invalid,
    /// Wreck, Dread Knot and Sea Lion, whose perk arrays in PlayerShips are empty.
    /// </summary>
    public static readonly Dictionary<TetraPlayerShipId, string> playerShipPerksLocale = new Dictionary<TetraPlayerShipId, string>
    {
        { TetraPlayerShipId.Invalid       , "PlayerShip/PerkDescription/Invalid" },
        { TetraPlayerShipId.Wreck         , "PlayerShip/PerkDescription/Wreck" },
        { TetraPlayerShipId.LittleHauler  , "PlayerShip/PerkDescription/LittleHauler" },
        { TetraPlayerShipId.BlackNelly    , "PlayerShip/PerkDescription/BlackNelly" },
        { TetraPlayerShipId.Dragon        , "PlayerShip/PerkDescription/Dragon" },
        { TetraPlayerShipId.LoneWolf      , "PlayerShip/PerkDescription/LoneWolf" },
        { TetraPlayerShipId.DreadKnot     , "PlayerShip/PerkDescription/DreadKnot" },
        { TetraPlayerShipId.BigBertha     , "PlayerShip/PerkDescription/BigBertha" },
        { TetraPlayerShipId.SeaLion       , "PlayerShip/PerkDescription/SeaLion" },
        { TetraPlayerShipId.GhostShip     , "PlayerShip/PerkDescription/GhostShip" },
    };

    public const string factionLocaleAny = "EncounterFaction/Any";
    /// <summary>
    /// Names only Civilian, Navy and Pirate; EncounterFaction.Invalid, which Sea Lion's
    /// NumShipsSunk predicate passes, has no key here.
    /// </summary>
    public static readonly Dictionary<EncounterFaction, string> factionLocale = new Dictionary<EncounterFaction, string>
    {
        { EncounterFaction.Civilian , "EncounterFaction/Civilian" },
        { EncounterFaction.Navy     , "EncounterFaction/Navy" },
        { EncounterFaction.Pirate   , "EncounterFaction/Pirate" },
    };

    /// <summary>
    /// Runs once, before the first use of any GameData member and after all the field initializers
    /// above. The session must exist before ResetPlaythrough because that call goes through it, and
    /// the factory is first created inside that call. An exception thrown here surfaces as
    /// TypeInitializationException and leaves GameData unusable for the rest of the run.
    /// </summary>
    static GameData()
    {
        session = new GameDataSession();
        ResetPlaythrough(PlaythroughResetState.Reset);

        ShipViewResourceManager.ValidateGeneratedData();

        VisualErrorLogger.Enable();
    }

    /// <summary>
    /// Picks one crew table entry by weighted random choice, restricted to skeleton or non-skeleton
    /// entries. Entries of the wrong kind get weight 0 and the rest keep their randomWeight: for
    /// entries A weight 3, B weight 1 and skeleton weight 5, mustBeSkeleton false gives weights 3,
    /// 1, 0 and true gives 0, 0, 5.
    /// </summary>
    public static GameParameters.CrewTable.CrewTableEntry CreateRandomCrewTableEntry(bool mustBeSkeleton)
    {
        var entry = TetraMath.PickRandomWeighted(GameParameters.CrewTable.crew, c => {
            // Skeleton entries are found by an exact, case-sensitive match of ID against skeleton.
            var isSkeleton = c.ID == "skeleton";
            if (mustBeSkeleton != isSkeleton)
                return 0;
            return c.randomWeight;
        });

        // A null result is only logged; null is still returned, so callers must handle it.
        if (entry == null) {
            Debug.LogError("\"Seems like my weighted randomness method is borken, because you should never get to here... /DevOne\" /DevTwo");
        }
        return entry;
    }

    /// <summary>
    /// Resets the session's playthrough data first, then replaces encounters4Factory with a fresh
    /// factory over the static encounter list, so no encounter state from before the reset carries
    /// over through this field.
    /// </summary>
    public static void ResetPlaythrough(PlaythroughResetState resetState)
    {
        session.ResetPlaythroughData(resetState);
        encounters4Factory = new encounters4.EncounterFactory(GameParameters.EncounterData.encounters);
    }
}
