using System;

namespace GameParameters {

    /// <summary>
    /// Global tuning values. Every field is a mutable static, so a change made at runtime is seen
    /// by every reader until the process restarts.
    /// </summary>
    public class TweakData {

        //  #1 Basic enemy tweaks
        //	Enemies have more HP (easy start, harder game)
        public static float enemyShipHpMultiplier = 1.00f; //from 0.5..1.5

        //	Food cost per sailor
        public static int[] foodCostPerSailor = { 1, 2, 3, 3, 4, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11 };

        //  #2 Store costs
        public static int foodCost = 6;
        /// <summary>
        /// Each purchase at foodCost buys this many food units, 6 gold for 3 food.
        /// </summary>
        public static int foodPerPurchase = 3;

        public static int repairCost = 10;
        /// <summary>
        /// Ship HP is a 0..1 fraction, so one repair at repairCost restores a tenth of full health.
        /// </summary>
        public static float hpPerPurchase = 0.1f;

        public static int ammoCost = 5;
        public static int ammoPerPurchase = 5;

        public static int spellChargeCost = 7;
        public static int spellChargePerPurchase = 1;
        /// <summary>
        /// A newly bought spell arrives with this many charges; further charges cost
        /// spellChargeCost each.
        /// </summary>
        public static int spellChargesIncludedPerSpellPurchase = 1;

        public static int crewCost = 30;

        //  #3 All player tweaks (same for all ships, we can change this if anyone has time / is interested in modelling perks / global starting stuff change)
        public static int initialCrewCountMin = 3;
        /// <summary>
        /// Min equals max, so the random start roll always gives 3 crew; widen the range to get
        /// variation.
        /// </summary>
        public static int initialCrewCountMax = 3;

        public static int initialAmmoCountMin = 25;
        public static int initialAmmoCountMax = 25;

        public static int initialFoodCountMin = 30;
        public static int initialFoodCountMax = 30;

        public static int initialGoldCountMin = 25;
        public static int initialGoldCountMax = 25;

        public static int initialSpellChargesCountMin = 2;
        public static int initialSpellChargesCountMax = 2;

        public static float initialShipHP = 1.0f;
        public static float initialKarma = 0.0f;

        public static int initialCannonCountMin = 4;
        /// <summary>
        /// Unlike most start values this is a real range, so starting cannons vary from 4 to 6.
        /// </summary>
        public static int initialCannonCountMax = 6;

        public static int initialFoodStorageCapacityMin = 75;
        public static int initialFoodStorageCapacityMax = 150;

        public static int initialAmmoStorageCapacityMin = 75;
        public static int initialAmmoStorageCapacityMax = 200;

        //  #2 AI, simulation, difficulty tweaks
        // If a ship is controlled by the simulated AI if we choose that difficulty or not
        public static string simulationAIPersonality = "pirate"; //personalities: "pirate", "honestTrader", "navy"

        //	#2 Encounter/Battle Parameters
        //  #2.1 Caonnonball Damage
        public static int cannonBallDamage = 3;

        //  #2.2 Hit chance for enemies and player
        public static int enemyCannonChanceToHitD100 = 55; //% chance to hit player ship (higher is more difficult)
        /// <summary>
        /// Both hit chances are percentages rolled on a d100, so values belong in 0..100.
        /// </summary>
        public static int playerCannonChanceToHitD100 = 80; //% chance to hit enemy ship (higher is easier)

        //  #2.3 Whiteflag HP tweaks
        public static int enemyWhiteFlagIfBelowHP = 15; //Spare lives below this HP
        /// <summary>
        /// Percentage on a d100.
        /// </summary>
        public static int playerChanceToAcceptWhiteFlagD100 = 50; //Chane to spare a player ship on whiteflag

        //  #2.4 Death from sickness after battle chance
        public static float chanceOfCrewMemberDyingAfterSickness = 0.333f;

        //  #2.5 Crewmember time tweaks
        public static int crewMemberSickMinNodes = 7; //War nodes
        /// <summary>
        /// Sickness lasts between min and max war nodes, so keep min at or below max.
        /// </summary>
        public static int crewMemberSickMaxNodes = 10; //War nodes

        //	#2.6 Flee chance
        public static int simulatorAIFleeIfHPBelow = 25;
        /// <summary>
        /// Percentage on a d100.
        /// </summary>
        public static int chanceToSuccedWithFleeD100 = 50;

        //	#2.7 Avoid attack if ammo or ship HP is low -- revisit if we have time for better AI or avoid trade with encounters logic
        public static int simulatorAvoidAttackIfAmmoBelow = 20;
        public static int simulatorAvoidAttackIfHPBelow = 40;

        //	#2.8 Buy stuff if our resources goes below a value -- revisit if we have time for better AI or avoid trade with encounters logic
        public static int simulatorBuyFoodWhenUnder = 50;
        public static int simulatorBuyRepairsWhenUnder = 65;
        public static int simulatorBuyAmmoWhenUnder = 50;
        public static int simulatorBuyCrewWhenUnder = 5;

        /// <summary>
        /// Given as a fraction of ship HP, unlike the integer cannonBallDamage above.
        /// </summary>
        public static float enemyCannonBallDamage = 0.02f;

        //  #2. Player will stockpile if gold goes above this
        public static int simulatorStockpileIfGoldIsAbove = 25;

        //	#3 Global game constant parameters


        //	#3.1 World Parameters
        //	#3.1.1 Speed
        public static int secondsPassedPerNode = 12;
        /// <summary>
        /// Game-time seconds charged per action, alongside secondsPassedPerNode.
        /// </summary>
        public static int secondsPassedPerTrade = 30;
        public static int secondsPassedPerVolley = 20;
        public static int secondsPassedPerLoot = 6;

        //	#3.1.2 Loss of seamen during encounters
        public static int chanceToLooseCrewMemberInCombat = 7;

        //	#3.1.3 Incentives to become pirate or Navy or Civilian
        //	#3.1.3.1 Lose karma if you attack a civilian or the Navy (but not pirate, i.e. pirate friendly)
        public static int karmaDeltaAttackCivilian = -7;
        /// <summary>
        /// Sinking a ship costs more karma than attacking it, for both civilian and navy; pirate
        /// targets give karma instead.
        /// </summary>
        public static int karmaDeltaSinkingCivilian = -10;
        public static int karmaDeltaAttackNavy = -10;
        public static int karmaDeltaSinkingNavy = -20;
        public static int karmaDeltaAttackPirate = 3;
        public static int karmaDeltaSinkingPirate = 3;

        //	#3.1.3.2 Extra karma drain if you let a civilian or navy ship flee or let them keep their stuff
        public static int karmaDeltaIgnoreWhiteFlag = -10;
        /// <summary>
        /// Accepting a white flag raises karma and ignoring one lowers it.
        /// </summary>
        public static int karmaDeltaAcceptWhiteFlag = 5;

        //	Every node you will lose karma
        public static float karmaDecayPerNode = 0.90f; //multiply karma by this amount

        //	#3.2 World Faction Behaviors and Player Karma

        //	#3.2.1 Towns and Pirate Coves will be mean to you
        public static int knownPirateIfKarmaBelow = -10;
        /// <summary>
        /// At 1.0 this multiplier leaves known pirates paying normal prices.
        /// </summary>
        public static float knownPiratePortPricesMultiplier = 1.0f;
        public static int knownPirateChancePortRefuseTrade = 50;  


        //	3.2.2 Navy will attack you
        public static int navyAttackIfKarmaBelow = -20;
        /// <summary>
        /// The thresholds get stricter as karma falls: known pirate below -10, civilians avoid
        /// below -15, navy attacks below -20.
        /// </summary>
        public static int civilianAvoidIfKarmaBelow = -15;

        //	#3.2.3 Towns will be accomodating if you werent evil and will be cheap
        public static int knownHonestTraderIfKarmaAbove = 10;
        /// <summary>
        /// Known honest traders pay half price; 40 gold becomes 20.
        /// </summary>
        public static float knownHonestTraderPortPricesMultiplier = 0.5f;



        //	#3.3 Overside Map Encounters 
        public static int mapShipCountMin = 3;
        /// <summary>
        /// Count of NPC ships on the overview map, between min and max.
        /// </summary>
        public static int mapShipCountMax = 5;

        //	#3.3.1 Probability a NPC will Move
        public static float mapShipPMoveCivilian = 1.00f;
        public static float mapShipPMoveNavy = 0.75f;
        /// <summary>
        /// Per-node chance, from 0 to 1, that an NPC ship of each faction moves.
        /// </summary>
        public static float mapShipPMovePirate = 0.85f;

        //	#3.3.2 Probability a NPC will attack you if you land on same node or adjacent node as they are in
        public static float mapShipPApproachAdjacentPlayerCivilian = 0.25f;
        public static float mapShipPApproachAdjacentPlayerNavy = 0.25f;
        public static float mapShipPApproachAdjacentPlayerPirate = 0.75f;

        //	#3.3.3 Probability a NPC will move TOWARDS you if you attack their home faction port (which they never move to)
        public static float mapShipPMoveTowardsPlayerCivilian = 0.25f;
        public static float mapShipPMoveTowardsPlayerNavy = 0.25f;
        public static float mapShipPMoveTowardsPlayerPirate = 0.7f;

        //  #3.4 Ship shop behavior
        //  #3.4.1 Unlock Conditions
        public static int shipUnlock_LittleHauler_Goal1_numVisitPort = 1;
        /// <summary>
        /// Each unlock goal is a target count paired with the ship that must be sailed while
        /// reaching it; the ship names are compared as strings, so they must match the ship
        /// identifiers exactly.
        /// </summary>
        public static string shipUnlock_LittleHauler_Goal1_requiredShip = "Wreck";

        public static int shipUnlock_LittleHauler_Goal2_numPiratesToSink = 1;
        public static string shipUnlock_LittleHauler_Goal2_requiredShip = "Wreck";

        public static int shipUnlock_LittleHauler_Goal3_foodToBuy = 15;
        public static string shipUnlock_LittleHauler_Goal3_requiredShip = "Wreck";

        /// <summary>
        /// Gold charged to unlock the ship once its goals are met.
        /// </summary>
        public static int shipUnlock_LittleHauler_UnlockCost = 100;

        public static int shipUnlock_BlackNelly_Goal1_goldToSteal = 75;
        public static string shipUnlock_BlackNelly_Goal1_requiredShip = "LittleHauler";

        public static int shipUnlock_BlackNelly_Goal2_foodToSteal = 50;
        public static string shipUnlock_BlackNelly_Goal2_requiredShip = "LittleHauler";

        public static int shipUnlock_BlackNelly_Goal3_shipsToSink = 5;
        public static string shipUnlock_BlackNelly_Goal3_requiredShip = "LittleHauler";

        public static int shipUnlock_BlackNelly_UnlockCost = 300;

        public static string shipUnlock_Dragon_Goal1_requiredShip = "BlackNelly";

        /// <summary>
        /// A fraction of full ship HP, on the same 0..1 scale as initialShipHP.
        /// </summary>
        public static float shipUnlock_Dragon_Goal2_healthToRepair = 0.9f;
        public static string shipUnlock_Dragon_Goal2_requiredShip = "Wreck";

        public static int shipUnlock_Dragon_Goal3_weeksToTravel = 3;
        public static string shipUnlock_Dragon_Goal3_requiredShip = "LittleHauler";

        public static int shipUnlock_Dragon_UnlockCost = 1000;

        public static int shipUnlock_LoneWolf_Goal1_weeksToTravel = 4;
        /// <summary>
        /// "Any" and class names such as "ClassC" are used as required-ship values next to single
        /// ship names.
        /// </summary>
        public static string shipUnlock_LoneWolf_Goal1_requiredShip = "Any";

        public static int shipUnlock_LoneWolf_Goal2_battlesToWin = 10;
        public static string shipUnlock_LoneWolf_Goal2_requiredShip = "ClassC";

        public static string shipUnlock_LoneWolf_Goal3_requiredShip = "BlackNelly";

        public static int shipUnlock_LoneWolf_UnlockCost = 500;

        public static int shipUnlock_LoneWolf_TempGoal_GoldToSteal = 150;

        public static int shipUnlock_DreadKnot_Goal1_voodoosToInstall = 3;
        public static string shipUnlock_DreadKnot_Goal1_requiredShip = "Wreck";

        public static string shipUnlock_DreadKnot_Goal2_requiredShip = "Any";

        public static string shipUnlock_DreadKnot_Goal3_requiredShip = "Any";

        public static int shipUnlock_DreadKnot_UnlockCost = 1000;

        public static int shipUnlock_PurplePearl_Goal1_cannonsToHave = 10;
        public static string shipUnlock_PurplePearl_Goal1_requiredShip = "ClassB";

        public static int shipUnlock_PurplePearl_Goal2_goldToSteal = 500;
        public static string shipUnlock_PurplePearl_Goal2_requiredShip = "Any";

        public static string shipUnlock_PurplePearl_Goal3_requiredShip = "DreadKnot";

        public static int shipUnlock_PurplePearl_UnlockCost = 3500;

        public static int shipUnlock_BigBertha_Goal1_foodToBuy = 1000;
        public static string shipUnlock_BigBertha_Goal1_requiredShip = "Any";

        public static int shipUnlock_BigBertha_Goal2_portsToVisit = 10;
        public static string shipUnlock_BigBertha_Goal2_requiredShip = "DreadKnot";

        public static int shipUnlock_BigBertha_Goal3_crewToHave = 8;
        public static string shipUnlock_BigBertha_Goal3_requiredShip = "LoneWolf";

        public static int shipUnlock_BigBertha_UnlockCost = 3000;

        public static int shipUnlock_SeaLion_Goal1_goldToSteal = 3500;
        public static string shipUnlock_SeaLion_Goal1_requiredShip = "Any";

        public static int shipUnlock_SeaLion_Goal2_shipsToSink = 100;
        public static string shipUnlock_SeaLion_Goal2_requiredShip = "Any";

        public static string shipUnlock_SeaLion_Goal3_requiredShip = "Any";

        public static int shipUnlock_SeaLion_UnlockCost = 5000;

        //  #3.4.2 Unlock Perks
        // Small Hauler with more food but no perks (map start)
        public static int shipPerk_LittleHauler_FoodAdd = 15;

        //  Adding more ammo
        public static int shipPerk_BlackNelly_AmmoAdd = 25;

        //  Dragon has a high cost, risk and is dangerous but also the best " more loot" and does not require food
        public static float shipPerk_Dragon_FireRiskMul = -0.10f; // No fires instead, lost ammo on hit instead
        /// <summary>
        /// Negative multipliers here are offsets; -0.25 looks like a quarter off the base ammo
        /// value.
        /// </summary>
        public static float shipPerk_Dragon_AmmoMul = -0.25f; // Caanons very costly

        // Lonewolf is faster and has less crew, but higher sink risk, does not require gold (& better at flee chance?)
        public static float shipPerk_LoneWolf_ShipHpAdd = 0.25f;
        /// <summary>
        /// Additive crew change; -2 takes the 3 starting crew down to 1.
        /// </summary>
        public static int shipPerk_LoneWolf_CrewAdd = -2;

        //	Hard game has bigger crew, but less food consumption
        public static int shipPerk_BigBertha_CrewAdd = 2;
        public static float shipPerk_BigBertha_FoodMul = -0.1f;

        public static int shipPerk_GhostShip_CrewAdd = 1;

        //  #3.5 Map parameters that tweaks map difficulty and risk/reward
        //	#3.5.1 Amount of POI on the different logic paths
        public static int[] mapTweak_cratePoisOnMap_Min 	= { 1, 2, 2, 2, 2 };

        /// <summary>
        /// Each POI array is indexed by map logic path, five entries each. Min and max arrays must
        /// stay the same length, with every min at or below its max.
        /// </summary>
        public static int[] mapTweak_cratePoisOnMap_Max 	= { 2, 3, 3, 3, 3 };

        public static int[] mapTweak_goldPoisOnMap_Min 	= { 1, 1, 1, 1, 1 };

        public static int[] mapTweak_goldPoisOnMap_Max 	= { 2, 2, 2, 2, 2 };
        public static int[] mapTweak_cannonPoisOnMap_Min     = { 0, 1, 1, 1, 1 };

        public static int[] mapTweak_cannonPoisOnMap_Max     = { 0, 2, 2, 2, 2 };
        public static int[] mapTweak_spellPoisOnMap_Min = { 1, 1, 1, 1, 1 };

        public static int[] mapTweak_spellPoisOnMap_Max = { 1, 2, 2, 2, 2 };

        public static int[] mapTweak_foodPoisOnMap_Min = { 1, 1, 1, 1, 1 };

        public static int[] mapTweak_foodPoisOnMap_Max = { 1, 2, 2, 2, 2 };
        public static int[] mapTweak_crewPoisOnMap_Min 	= { 0, 1, 1, 1, 1 };

        public static int[] mapTweak_crewPoisOnMap_Max 	= { 1, 2, 2, 2, 2 };
        public static int[] mapTweak_fencingPoisOnMap_Min 	= { 0, 1, 1, 1, 1 };

        public static int[] mapTweak_fencingPoisOnMap_Max 	= { 0, 1, 1, 1, 1 };
        public static int[] mapTweak_shipWrecksPoisOnMap_Min 	= { 1, 1, 1, 1, 1 };
        public static int[] mapTweak_shipWrecksPoisOnMap_Max 	= { 1, 2, 2, 2, 2 };

        /// <summary>
        /// Upper bound on POIs per path; the per-type counts above can add up to more than this.
        /// </summary>
        public static int[] mapTweak_maxPoisOnMap_Total 	= { 5, 5, 4, 4, 3 }; //Note: Map render less than POI (because a POI could be 2 encounters), Contant at 5

        //Bonus health per point of POI distance (from you) on map
        public static float crewRegenHealthPerMapNode = 0.075f; //7.5% of 75% crew max health per map POI distance away from city

        //	#3.5.2 Random nodes on map
        public static int mapIndexTradersHaven = 2;
        public static int mapIndexPiratesCove = 4;
        /// <summary>
        /// Map node indices at which the named events are placed.
        /// </summary>
        public static int mapIndexCatchShieldSpawn = 3;

        public static int mapIndexMeetGhostShip = 5;
        /// <summary>
        /// Shares index 5 with the ghost ship meeting.
        /// </summary>
        public static int mapIndexMeetOrlogg = 5;

        //3.6 Alarm
        public static float alarmingLowShipHealth = 0.2f; // 20%`
        /// <summary>
        /// Health is a 0..1 fraction, while food and ammo are absolute unit counts.
        /// </summary>
        public static int alarmingLowFood = 15;
        public static int alarmingLowAmmo = 13;

        /// <summary>
        /// The idle thresholds are looser than the plain alarm ones, so they trigger earlier.
        /// </summary>
        public static float idleAlarmingLowShipHealth = 0.35f; // 35
        public static int idleAlarmingLowFood = 20;
        public static int idleAlarmingLowAmmo = 20;

        /// <summary>
        /// Number of moves between repeated alarms for a ship.
        /// </summary>
        public static int alarmEveryXMove = 2; //7 .. 8 ... 9 ... 10 <--= every 2 move alarm  per ship, if set too high you will be yelled by too quickly ..
    }
}
