/*
 * Defines a fixed array of 28 ship entries, each giving a faction, spawn bounds, loot table,
 * hit-point, cannon-room and crew ranges, accuracy, display strings, two behavior codes, and a
 * weight plus reload multiplier for each of seven weapon kinds. The code is data only, with no
 * methods. The array is built once, when ShipTable's static fields are initialized, and every
 * reader shares it through the public static ships field. Each entry is written as an object
 * initializer, so any field an entry leaves out keeps its type's default. That matters most for
 * the weapon weights and for mapType.
 */
namespace GameParameters
{
	/// <summary>
	/// Serves only as a holder for the shared ships array and the nested ShipTableEntry type.
	/// Nothing here filters, sorts or validates the entries, so any range or weight rule has to be
	/// kept by hand when the table is edited.
	/// </summary>
	public class ShipTable
	{
		/// <summary>
		/// A single static array shared by all readers. Its elements are class instances, so
		/// assigning to a field of ships[i] changes that entry for every later reader, and
		/// assigning a new array to ships replaces the table for all of them. Entries are grouped
		/// by faction: Civilian, then Navy, then Pirate. Within each group they run roughly from
		/// weak to strong, but nothing here depends on that order. Each TetraAiShipType value
		/// appears once, so a search by shipType finds at most one entry.
		/// </summary>
		public static ShipTableEntry[] ships = new[]
		{
			new ShipTableEntry
			{
				// Each entry sets the same core fields in the same order. The weapon block lists a
				// weight and a multiplier per weapon kind, but many entries set only the
				// multipliers and leave the weights at zero. In this first entry only Regular gets
				// a weight (100). HeavyDuty, Mega, Fire, MachineGun, Mortar and Shotgun are never
				// assigned, so they are 0 while their multipliers are still given.
				shipType = TetraAiShipType.EasyCivilian,
				encounterFaction = EncounterFaction.Civilian,
				spawnWeight = 100,
				spawnMapIndexMin = 0,
				spawnMapIndexMax = 1,
				lootTable = LootTable.mixedLootCivilianSmall,
				displayShipStrength = 1.0f,
				shipHpMin = 75.0f,
				shipHpMax = 95.0f,
				cannonRoomsMin = 2,
				cannonRoomsMax = 2,
				crewMin = 2,
				crewMax = 2,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipEasyCivilian",
				displayModelShipView = "EnemyShipLittleHauler",
				intrusionPolicy = 2, // Choose least damaged room
				crewStrategy = 0, // Efficient
				shipTypeName = "ShipName/SmallCivilian",
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				FireReloadMultiplier = 3.5f,
				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.EasyCivilianV2,
				encounterFaction = EncounterFaction.Civilian,
				spawnWeight = 100,
				spawnMapIndexMin = 1,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootCivilianSmall,
				displayShipStrength = 1.0f,
				shipHpMin = 75.0f,
				shipHpMax = 95.0f,
				cannonRoomsMin = 3,
				cannonRoomsMax = 3,
				crewMin = 4,
				crewMax = 4,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipEasyCivilian",
				displayModelShipView = "EnemyShipLittleHauler",
				intrusionPolicy = 2, // Choose least damaged room
				crewStrategy = 0, // Efficient
				shipTypeName = "ShipName/SmallCivilian",
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				FireReloadMultiplier = 3.5f,
				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.MediumCivilian,
				encounterFaction = EncounterFaction.Civilian,
				spawnWeight = 100,
				spawnMapIndexMin = 0,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootCivilianMedium,
				displayShipStrength = 2.0f,
				shipHpMin = 200.0f,
				shipHpMax = 225.0f,
				cannonRoomsMin = 3,
				cannonRoomsMax = 3,
				crewMin = 2,
				crewMax = 4,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipMediumCivilian",
				displayModelShipView = "EnemyShipLoneWolf",
				intrusionPolicy = 2, // Choose least damaged room
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/MediumCivilian",
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				FireReloadMultiplier = 3.5f,
				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3,
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.HardCivilian,
				encounterFaction = EncounterFaction.Civilian,
				spawnWeight = 75,
				spawnMapIndexMin = 1,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootCivilianLarge,
				displayShipStrength = 3.0f,
				shipHpMin = 290.0f,
				shipHpMax = 330.0f,
				cannonRoomsMin = 4,
				cannonRoomsMax = 5,
				crewMin = 4,
				crewMax = 6,
				accuracy = 0.9f,
				displayModelMap = "TetraMap/ShipsAi/MapShipHardCivilian",
				displayModelShipView = "EnemyShipBigBertha",
				intrusionPolicy = 1, // Protect crew
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/BigCivilian",
				Regular = 100,
				RegularReloadMultiplier = 1,
				
				HeavyDuty = 75,
				HeavyDutyReloadMultiplier = 2,

				Mega = 0,
				MegaReloadMultiplier = 3,

				Fire = 25,
				FireReloadMultiplier = 3.5f,

				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.VeryHardCivilian,
				encounterFaction = EncounterFaction.Civilian,
				spawnWeight = 75,
				spawnMapIndexMin = 2,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootCivilianLarge,
				displayShipStrength = 4.0f,
				shipHpMin = 290.0f,
				shipHpMax = 330.0f,
				cannonRoomsMin = 5,
				cannonRoomsMax = 6,
				crewMin = 5,
				crewMax = 7,
				accuracy = 0.9f,
				displayModelMap = "TetraMap/ShipsAi/MapShipVeryHardCivilian",
				displayModelShipView = "EnemyShipBigBertha",
				intrusionPolicy = 1, // Protect crew
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/BigCivilian",
				Regular = 100,
				RegularReloadMultiplier = 1,
				
				HeavyDuty = 100,
				HeavyDutyReloadMultiplier = 2,

				Mega = 10,
				MegaReloadMultiplier = 3,

				Fire = 50,
				FireReloadMultiplier = 3.5f,

				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.TradersHavenLurker,
				encounterFaction = EncounterFaction.Civilian,
				spawnWeight = 1,
				spawnMapIndexMin = 2,
				spawnMapIndexMax = 100,
				mapType = TetraMapType.TradersHaven,
				lootTable = LootTable.mixedLootCivilianLarge,
				displayShipStrength = 4.0f,
				shipHpMin = 290.0f,
				shipHpMax = 330.0f,
				cannonRoomsMin = 5,
				cannonRoomsMax = 6,
				crewMin = 5,
				crewMax = 7,
				accuracy = 0.9f,
				displayModelMap = "TetraMap/ShipsAi/MapShipVeryHardCivilian",
				displayModelShipView = "EnemyShipBigBertha",
				intrusionPolicy = 1, // Protect crew
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/BigCivilian",
				Regular = 100,
				RegularReloadMultiplier = 1,
				
				HeavyDuty = 100,
				HeavyDutyReloadMultiplier = 2,

				Mega = 10,
				MegaReloadMultiplier = 3,

				Fire = 50,
				FireReloadMultiplier = 3.5f,

				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3
			},


			new ShipTableEntry
			{
				shipType = TetraAiShipType.EasyNavy,
				encounterFaction = EncounterFaction.Navy,
				spawnWeight = 100,
				spawnMapIndexMin = 0,
				spawnMapIndexMax = 1,
				lootTable = LootTable.mixedLootNavyEasy,
				displayShipStrength = 1.0f,
				shipHpMin = 75.0f,
				shipHpMax = 95.0f,
				cannonRoomsMin = 2,
				cannonRoomsMax = 2,
				crewMin = 4,
				crewMax = 4,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipEasyNavy",
				displayModelShipView = "EnemyShipLittleHauler",
				intrusionPolicy = 2, // Choose least damaged room
				crewStrategy = 0, // Efficient
				shipTypeName = "ShipName/SmallNavy",
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				FireReloadMultiplier = 3.5f,
				MachineGunReloadMultiplier = 3,
				
				Mortar = 25,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.EasyNavyV2,
				encounterFaction = EncounterFaction.Navy,
				spawnWeight = 100,
				spawnMapIndexMin = 1,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootNavyEasy,
				displayShipStrength = 1.0f,
				shipHpMin = 75.0f,
				shipHpMax = 95.0f,
				cannonRoomsMin = 3,
				cannonRoomsMax = 3,
				crewMin = 4,
				crewMax = 4,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipEasyNavy",
				displayModelShipView = "EnemyShipLittleHauler",
				intrusionPolicy = 2, // Choose least damaged room
				crewStrategy = 0, // Efficient
				shipTypeName = "ShipName/SmallNavy",
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				FireReloadMultiplier = 3.5f,
				MachineGunReloadMultiplier = 3,
				
				Mortar = 25,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.MediumNavy,
				encounterFaction = EncounterFaction.Navy,
				spawnWeight = 75,
				spawnMapIndexMin = 0,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootNavyMedium,
				displayShipStrength = 2.0f,
				shipHpMin = 190.0f,
				shipHpMax = 210.0f,
				cannonRoomsMin = 3,
				cannonRoomsMax = 3,
				crewMin = 5,
				crewMax = 5,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipMediumNavy",
				displayModelShipView = "EnemyShipLoneWolf",
				intrusionPolicy = 1, // Protect Crew
				crewStrategy = 0, // Efficient
				shipTypeName = "ShipName/MediumNavy",
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				FireReloadMultiplier = 3.5f,
				MachineGunReloadMultiplier = 3,
				
				Mortar = 50,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.HardNavy,
				encounterFaction = EncounterFaction.Navy,
				spawnWeight = 75,
				spawnMapIndexMin = 1,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootNavyHard,
				displayShipStrength = 3.0f,
				shipHpMin = 280.0f,
				shipHpMax = 320.0f,
				cannonRoomsMin = 4,
				cannonRoomsMax = 5,
				crewMin = 6,
				crewMax = 6,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipHardNavy",
				displayModelShipView = "EnemyShipSeaLion",
				intrusionPolicy = 1, // Protect Crew
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/BigNavy",
				Regular = 100,
				RegularReloadMultiplier = 1,
				
				HeavyDuty = 100,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				FireReloadMultiplier = 3.5f,
				MachineGunReloadMultiplier = 3,
				
				Mortar = 75,
				MortarReloadMultiplier = 5,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.VeryHardNavy,
				encounterFaction = EncounterFaction.Navy,
				spawnWeight = 75,
				spawnMapIndexMin = 2,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootNavyHard,
				displayShipStrength = 4.0f,
				shipHpMin = 280.0f,
				shipHpMax = 320.0f,
				cannonRoomsMin = 5,
				cannonRoomsMax = 6,
				crewMin = 7,
				crewMax = 6,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipVeryHardNavy",
				displayModelShipView = "EnemyShipSeaLion",
				intrusionPolicy = 0, // Choose closest room
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/BigNavy",
				Regular = 100,
				RegularReloadMultiplier = 1,
				
				HeavyDuty = 100,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				FireReloadMultiplier = 3.5f,
				MachineGunReloadMultiplier = 3,
				
				Mortar = 75,
				MortarReloadMultiplier = 5,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.Orlogg,
				encounterFaction = EncounterFaction.Navy,
				spawnWeight = 0,
				spawnMapIndexMin = 0,
				spawnMapIndexMax = 100,
				lootTable = LootTable.orloggLoot,
				displayShipStrength = 5.0f,
				shipHpMin = 1000.0f,
				shipHpMax = 1000.0f,
				cannonRoomsMin = 6,
				cannonRoomsMax = 6,
				crewMin = 12,
				crewMax = 12,
				accuracy = 0.775f,
				displayModelMap = "TetraMap/ShipsAi/MapShipFlagship",
				displayModelShipView = "EnemyShipFlagship",
				intrusionPolicy = 1, // Protect Crew
				crewStrategy = 0, // Efficient
				shipTypeName = "ShipName/NavyFlagship",
				Regular = 50,
				RegularReloadMultiplier = 1,
				
				HeavyDuty = 200,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,

				MachineGun = 100,
				MachineGunReloadMultiplier = 3,

				Mortar = 50,
				MortarReloadMultiplier = 5,

				Fire = 50,
				FireReloadMultiplier = 3.5f,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.EasyPirate,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 100,
				spawnMapIndexMin = 0,
				spawnMapIndexMax = 2,
				lootTable = LootTable.mixedLootEasyPirate,
				displayShipStrength = 1.0f,
				shipHpMin = 70.0f,
				shipHpMax = 85.0f,
				cannonRoomsMin = 2,
				cannonRoomsMax = 2,
				crewMin = 3,
				crewMax = 3,
				accuracy = 0.8f,
				displayModelMap = "TetraMap/ShipsAi/MapShipEasyPirate",
				displayModelShipView = "EnemyShipWreck",
				intrusionPolicy = 1, // Protect Crew
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/SmallPirate",
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				Fire = 5,
				FireReloadMultiplier = 3.5f,
				MachineGun = 5,
				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3
				
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.EasyPirateWithMortar,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 100,
				spawnMapIndexMin = 0,
				spawnMapIndexMax = 1,
				lootTable = LootTable.mixedLootEasyPirate,
				displayShipStrength = 1.0f,
				shipHpMin = 70.0f,
				shipHpMax = 85.0f,
				cannonRoomsMin = 2,
				cannonRoomsMax = 2,
				crewMin = 3,
				crewMax = 3,
				accuracy = 0.8f,
				displayModelMap = "TetraMap/ShipsAi/MapShipEasyPirate",
				displayModelShipView = "EnemyShipBlackNelly",
				intrusionPolicy = 2, // Choose least damaged room
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/SmallPirate",
				
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				FireReloadMultiplier = 3.5f,
				MachineGunReloadMultiplier = 3,
				Mortar = 33,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.EasyPirateWithFireCannon,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 75,
				spawnMapIndexMin = 0,
				spawnMapIndexMax = 1,
				lootTable = LootTable.mixedLootEasyPirate,
				displayShipStrength = 1.0f,
				shipHpMin = 70.0f,
				shipHpMax = 85.0f,
				cannonRoomsMin = 2,
				cannonRoomsMax = 2,
				crewMin = 3,
				crewMax = 3,
				accuracy = 0.8f,
				displayModelMap = "TetraMap/ShipsAi/MapShipEasyPirate",
				displayModelShipView = "EnemyShipBlackNelly",
				intrusionPolicy = 1, // Protect Crew
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/SmallPirate",
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				
				Fire = 40,
				FireReloadMultiplier = 3.5f,
				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3
			},
			
			
			
			
			new ShipTableEntry
			{
				shipType = TetraAiShipType.EasyPirateV2,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 100,
				spawnMapIndexMin = 1,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootEasyPirate,
				displayShipStrength = 1.0f,
				shipHpMin = 70.0f,
				shipHpMax = 85.0f,
				cannonRoomsMin = 3,
				cannonRoomsMax = 3,
				crewMin = 4,
				crewMax = 5,
				accuracy = 0.8f,
				displayModelMap = "TetraMap/ShipsAi/MapShipEasyPirate",
				displayModelShipView = "EnemyShipWreck",
				intrusionPolicy = 1, // Protect Crew
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/SmallPirate",
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				Fire = 5,
				FireReloadMultiplier = 3.5f,
				MachineGun = 5,
				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3
				
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.EasyPirateWithMortarV2,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 75,
				spawnMapIndexMin = 1,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootEasyPirate,
				displayShipStrength = 1.0f,
				shipHpMin = 70.0f,
				shipHpMax = 85.0f,
				cannonRoomsMin = 3,
				cannonRoomsMax = 3,
				crewMin = 4,
				crewMax = 5,
				accuracy = 0.8f,
				displayModelMap = "TetraMap/ShipsAi/MapShipEasyPirate",
				displayModelShipView = "EnemyShipBlackNelly",
				intrusionPolicy = 2, // Choose least damaged room
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/SmallPirate",
				
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				FireReloadMultiplier = 3.5f,
				MachineGunReloadMultiplier = 3,
				Mortar = 33,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.EasyPirateWithFireCannonV2,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 100,
				spawnMapIndexMin = 1,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootEasyPirate,
				displayShipStrength = 1.0f,
				shipHpMin = 70.0f,
				shipHpMax = 85.0f,
				cannonRoomsMin = 3,
				cannonRoomsMax = 3,
				crewMin = 4,
				crewMax = 5,
				accuracy = 0.8f,
				displayModelMap = "TetraMap/ShipsAi/MapShipEasyPirate",
				displayModelShipView = "EnemyShipBlackNelly",
				intrusionPolicy = 1, // Protect Crew
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/SmallPirate",
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				
				Fire = 40,
				FireReloadMultiplier = 3.5f,
				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 7,
				ShotgunReloadMultiplier = 3
			},
			
			
			new ShipTableEntry
			{
				shipType = TetraAiShipType.MediumPirate,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 75,
				spawnMapIndexMin = 1,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootPirateMedium,
				displayShipStrength = 2.0f,
				shipHpMin = 145.0f,
				shipHpMax = 170.0f,
				cannonRoomsMin = 4,
				cannonRoomsMax = 5,
				crewMin = 4,
				crewMax = 5,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipMediumPirate",
				displayModelShipView = "EnemyShipDreadknot",
				intrusionPolicy = 1, // Protect Crew
				crewStrategy = 0, // Efficient
				shipTypeName = "ShipName/MediumPirate",
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,

				Fire = 20,
				FireReloadMultiplier = 3.5f,
				MachineGun = 20,
				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 7,
				Shotgun = 15,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.MediumPirateMixed,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 75,
				spawnMapIndexMin = 1,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootPirateMedium,
				displayShipStrength = 2.0f,
				shipHpMin = 145.0f,
				shipHpMax = 170.0f,
				cannonRoomsMin = 4,
				cannonRoomsMax = 5,
				crewMin = 4,
				crewMax = 5,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipMediumPirate",
				displayModelShipView = "EnemyShipDragon",
				intrusionPolicy = 1, // Protect Crew
				crewStrategy = 0, // Efficient
				shipTypeName = "ShipName/MediumPirate",
				Regular = 50,
				RegularReloadMultiplier = 1,
				
				HeavyDuty = 25,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				
				Fire = 25,
				FireReloadMultiplier = 3.5f,
				MachineGun = 25,
				MachineGunReloadMultiplier = 3,
				Mortar = 25,
				MortarReloadMultiplier = 7,
				Shotgun = 25,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.HardPirate,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 60,
				spawnMapIndexMin = 1,
				spawnMapIndexMax = 2,
				lootTable = LootTable.mixedLootHardPirate,
				displayShipStrength = 3.0f,
				shipHpMin = 200.0f,
				shipHpMax = 250.0f,
				cannonRoomsMin = 4,
				cannonRoomsMax = 5,
				crewMin = 5,
				crewMax = 6,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipHardPirate",
				displayModelShipView = "EnemyShipSeaLion",
				intrusionPolicy = 1, // Protect Crew
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/BigPirate",
				Regular = 100,
				RegularReloadMultiplier = 1,
				
				HeavyDuty = 100,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				Fire = 5,
				FireReloadMultiplier = 3.5f,
				MachineGun = 50,
				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 5,
				Shotgun = 15,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.HardPirateFire,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 60,
				spawnMapIndexMin = 2,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootHardPirate,
				displayShipStrength = 3.0f,
				shipHpMin = 300.0f,
				shipHpMax = 320.0f,
				cannonRoomsMin = 4,
				cannonRoomsMax = 5,
				crewMin = 5,
				crewMax = 9,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipHardPirate",
				displayModelShipView = "EnemyShipSeaLion",
				intrusionPolicy = 0, // Choose closest room
				crewStrategy = 0, // Efficient
				shipTypeName = "ShipName/BigPirate",
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				Fire = 200,
				FireReloadMultiplier = 3.5f,
				MachineGun = 0,
				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 5,
				Mortar = 100,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.HardPirateMachinegun,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 60,
				spawnMapIndexMin = 2,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootHardPirate,
				displayShipStrength = 3.0f,
				shipHpMin = 300.0f,
				shipHpMax = 320.0f,
				cannonRoomsMin = 4,
				cannonRoomsMax = 5,
				crewMin = 5,
				crewMax = 9,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipHardPirate",
				displayModelShipView = "EnemyShipSeaLion",
				intrusionPolicy = 1, // Protect Crew
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/BigPirate",
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				FireReloadMultiplier = 3.5f,
				
				MachineGun = 200,
				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 5,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.HardPirateShotgun,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 60,
				spawnMapIndexMin = 2,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootHardPirate,
				displayShipStrength = 3.0f,
				shipHpMin = 300.0f,
				shipHpMax = 320.0f,
				cannonRoomsMin = 4,
				cannonRoomsMax = 5,
				crewMin = 5,
				crewMax = 9,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipHardPirate",
				displayModelShipView = "EnemyShipSeaLion",
				intrusionPolicy = 0, // Choose closest room
				crewStrategy = 0, // Efficient
				shipTypeName = "ShipName/BigPirate",
				Regular = 100,
				RegularReloadMultiplier = 1,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				FireReloadMultiplier = 3.5f,
				MachineGunReloadMultiplier = 3,

				Shotgun = 200,
				ShotgunReloadMultiplier = 3,
				MortarReloadMultiplier = 5
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.HardPirateHeavyduty,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 60,
				spawnMapIndexMin = 2,
				spawnMapIndexMax = 100,
				lootTable = LootTable.mixedLootHardPirate,
				displayShipStrength = 3.0f,
				shipHpMin = 300.0f,
				shipHpMax = 320.0f,
				cannonRoomsMin = 4,
				cannonRoomsMax = 5,
				crewMin = 5,
				crewMax = 9,
				accuracy = 0.85f,
				displayModelMap = "TetraMap/ShipsAi/MapShipHardPirate",
				displayModelShipView = "EnemyShipSeaLion",
				intrusionPolicy = 1, // Protect Crew
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/BigPirate",
				RegularReloadMultiplier = 1,
				HeavyDuty = 100,
				HeavyDutyReloadMultiplier = 2,
				
				Mega = 25,
				MegaReloadMultiplier = 3,
				FireReloadMultiplier = 3.5f,
				MachineGunReloadMultiplier = 3,
				
				MortarReloadMultiplier = 5,
				Shotgun = 25,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.VeryHardPirate,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 50,
				spawnMapIndexMin = 2,
				spawnMapIndexMax = 100,
				lootTable = LootTable.hardShipWeaponLootPirate,
				displayShipStrength = 4.0f,
				shipHpMin = 400.0f,
				shipHpMax = 420.0f,
				cannonRoomsMin = 5,
				cannonRoomsMax = 6,
				crewMin = 6,
				crewMax = 9,
				accuracy = 0.9f,
				displayModelMap = "TetraMap/ShipsAi/MapShipVeryHardPirate",
				displayModelShipView = "EnemyShipSeaLion",
				intrusionPolicy = 0, // Choose closest room
				crewStrategy = 0, // Efficient
				shipTypeName = "ShipName/BigPirate",
				RegularReloadMultiplier = 1,
				
				HeavyDuty = 100,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				Fire = 5,
				FireReloadMultiplier = 3.5f,
				MachineGun = 75,
				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 5,
				Shotgun = 15,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.PiratesCoveLurker,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 1,
				spawnMapIndexMin = 2,
				spawnMapIndexMax = 100,
				mapType = TetraMapType.PiratesCove,
				lootTable = LootTable.hardShipWeaponLootPirate,
				displayShipStrength = 4.0f,
				shipHpMin = 400.0f,
				shipHpMax = 420.0f,
				cannonRoomsMin = 5,
				cannonRoomsMax = 6,
				crewMin = 6,
				crewMax = 9,
				accuracy = 0.9f,
				displayModelMap = "TetraMap/ShipsAi/MapShipVeryHardPirate",
				displayModelShipView = "EnemyShipSeaLion",
				intrusionPolicy = 1, // Protect Crew
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/BigPirate",
				RegularReloadMultiplier = 1,
				
				HeavyDuty = 100,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,
				Fire = 5,
				FireReloadMultiplier = 3.5f,
				MachineGun = 75,
				MachineGunReloadMultiplier = 3,
				MortarReloadMultiplier = 5,
				Shotgun = 15,
				ShotgunReloadMultiplier = 3
			},
			new ShipTableEntry
			{
				shipType = TetraAiShipType.GhostShip,
				encounterFaction = EncounterFaction.Pirate,
				spawnWeight = 0,
				spawnMapIndexMin = 0,
				spawnMapIndexMax = 100,
				lootTable = LootTable.ghostShipLoot,
				displayShipStrength = 5.0f,
				shipHpMin = 800.0f,
				shipHpMax = 800.0f,
				cannonRoomsMin = 6,
				cannonRoomsMax = 6,
				crewMin = 12,
				crewMax = 12,
				accuracy = 0.75f,
				displayModelMap = "TetraMap/ShipsAi/MapShipGhostShip",
				displayModelShipView = "EnemyShipGhostship",
				intrusionPolicy = 0, // Choose closest room
				crewStrategy = 1, // Distribute
				shipTypeName = "ShipName/GhostShip",
				Regular = 50,
				RegularReloadMultiplier = 1,
				
				HeavyDuty = 200,
				HeavyDutyReloadMultiplier = 2,
				MegaReloadMultiplier = 3,

				Fire = 50,
				FireReloadMultiplier = 3.5f,

				MachineGun = 100,
				MachineGunReloadMultiplier = 3,
				Mortar = 50,
				MortarReloadMultiplier = 5,
				ShotgunReloadMultiplier = 3
			}
		};

		/// <summary>
		/// A plain bag of public fields, with no constructor, properties or checks. An entry is
		/// only as complete as its initializer makes it. Omitted ints and floats read as 0, the
		/// enum fields take their zero value, and omitted strings stay null. Because the fields are
		/// public and mutable, code that reads an entry can also change it in place for everyone
		/// who holds the same array.
		/// </summary>
		public class ShipTableEntry
		{
			/// <summary>
			/// Identifies the entry. In the current table no two entries share a value, so this
			/// field works as the table's key. Adding a second entry with an existing value would
			/// make a lookup by type depend on which match the searching code takes.
			/// </summary>
			public TetraAiShipType shipType;
			/// <summary>
			/// Only three factions appear in the table: Civilian on six entries, Navy on six, and
			/// Pirate on sixteen. Several fields repeat the faction in their own strings, such as
			/// the ShipName and model paths. Moving an entry to another faction therefore means
			/// editing those strings too if they are meant to match.
			/// </summary>
			public EncounterFaction encounterFaction;
			/// <summary>
			/// The values used are 0, 1, 50, 60, 75 and 100. The two strength-5 entries, Orlogg and
			/// GhostShip, have 0. The two entries bound to a specific map type have 1. Every other
			/// entry has 50 to 100. For example, EasyCivilian has 100 and HardCivilian has 75, so
			/// the second carries three quarters of the first's number.
			/// </summary>
			public int spawnWeight;
			/// <summary>
			/// The lower map-index bound. The table uses 0, 1 and 2. Neighboring tiers overlap at
			/// their edge: EasyCivilian runs 0 to 1 and EasyCivilianV2 runs 1 to 100, so both name
			/// index 1.
			/// </summary>
			public int spawnMapIndexMin;
			/// <summary>
			/// The upper map-index bound. Entries meant to stay open-ended use 100, while
			/// early-only entries stop at 1 or 2. For example, EasyPirate runs 0 to 2 and
			/// EasyPirateWithMortar runs 0 to 1. In every entry the lower bound is at or below this
			/// value.
			/// </summary>
			public int spawnMapIndexMax;
			/// <summary>
			/// Only TradersHavenLurker (TradersHaven) and PiratesCoveLurker (PiratesCove) assign
			/// this field. Every other entry keeps the zero value of TetraMapType, so a new entry
			/// tied to a particular map must set it explicitly.
			/// </summary>
			public TetraMapType mapType;
			/// <summary>
			/// Each value is a static member of LootTable, and many entries of one tier name the
			/// same member. For example, all six small pirate entries use mixedLootEasyPirate.
			/// Changing that member affects all of them at once.
			/// </summary>
			public LootTable.LootTableEntry lootTable;
			/// <summary>
			/// Runs from 1.0 to 5.0 in whole steps, rising with each tier. The value 5.0 is used
			/// only by Orlogg and GhostShip, which also have the fixed, largest hit points and crew
			/// in the table.
			/// </summary>
			public float displayShipStrength;
			/// <summary>
			/// The lower hit-point bound. It is at most shipHpMax in every entry. Orlogg and
			/// GhostShip set min and max equal, at 1000 and 800, so they have no spread.
			/// </summary>
			public float shipHpMin;
			/// <summary>
			/// The upper hit-point bound. The spread is small relative to the base. For example,
			/// HardCivilian has 290 to 330, a width of 40 on a minimum of 290, and HardPirateFire
			/// has 300 to 320.
			/// </summary>
			public float shipHpMax;
			/// <summary>
			/// The lower bound on cannon rooms. Values run from 2 on the smallest ships to 6, and
			/// this bound is at most cannonRoomsMax in every entry.
			/// </summary>
			public int cannonRoomsMin;
			/// <summary>
			/// The upper bound on cannon rooms. Easy entries fix it equal to the minimum, for
			/// example 2 to 2 or 3 to 3. Hard entries allow one extra, for example 4 to 5 or 5 to
			/// 6.
			/// </summary>
			public int cannonRoomsMax;
			/// <summary>
			/// The lower bound on crew. Values run from 2, on EasyCivilian and MediumCivilian, up
			/// to 12 on Orlogg and GhostShip.
			/// </summary>
			public int crewMin;
			/// <summary>
			/// The upper bound on crew. Several hard pirate entries span widely here, for example 5
			/// to 9, while most easy entries fix min and max to the same count.
			/// </summary>
			public int crewMax;
			/// <summary>
			/// Stored as a fraction. The table uses 0.75 to 0.9. The two strength-5 entries have
			/// the lowest values, 0.775 and 0.75, so their strength in this table comes from hit
			/// points, crew and weapon weights rather than aim.
			/// </summary>
			public float accuracy;
			/// <summary>
			/// A slash-separated path under TetraMap/ShipsAi. Entries of one tier share it, even
			/// when they differ in other fields. For example, VeryHardCivilian and
			/// TradersHavenLurker both use MapShipVeryHardCivilian.
			/// </summary>
			public string displayModelMap;
			/// <summary>
			/// A single model name, not a path. It is shared widely across factions.
			/// EnemyShipSeaLion serves HardNavy, VeryHardNavy and most hard pirate entries, and
			/// EnemyShipLittleHauler serves both easy civilian and easy navy entries.
			/// </summary>
			public string displayModelShipView;
			/// <summary>
			/// A raw int, not an enum, so any integer compiles here. The inline comments in the
			/// table tie 0 to choosing the closest room, 1 to protecting crew, and 2 to choosing
			/// the least damaged room, and only those three values appear.
			/// </summary>
			public int intrusionPolicy;
			/// <summary>
			/// Also a raw int. The inline comments label 0 as Efficient and 1 as Distribute, and
			/// the table uses only those two values.
			/// </summary>
			public int crewStrategy;
			/// <summary>
			/// A slash-separated name string. It is shared by all entries of a size and faction;
			/// for example, six small pirate entries all use ShipName/SmallPirate. Because of this,
			/// two different shipType values can carry the same name string.
			/// </summary>
			public string shipTypeName;

			/// <summary>
			/// The Regular weapon weight. Like the other six weights, it is not a percentage, and
			/// the weights in an entry need not sum to 100. HardCivilian has Regular 100, HeavyDuty
			/// 75, Fire 25 and Mega 0, a total of 200. HardPirateFire, HardPirateHeavyduty,
			/// VeryHardPirate and PiratesCoveLurker never assign Regular, so their value is 0.
			/// </summary>
			public int Regular;
			/// <summary>
			/// Every entry in the table sets this to 1. This makes it the baseline the other
			/// multipliers are measured against: a multiplier of 3 is three times Regular's.
			/// </summary>
			public float RegularReloadMultiplier;

			/// <summary>
			/// The HeavyDuty weight. It is 0 where omitted, 75 or 100 on hard civilian, navy and
			/// pirate entries, and highest, 200, on Orlogg and GhostShip, where it is four times
			/// their Regular weight of 50.
			/// </summary>
			public int HeavyDuty;
			/// <summary>
			/// Every entry sets this to 2, even entries whose HeavyDuty weight stays 0. An omitted
			/// multiplier would read as 0 rather than a neutral value.
			/// </summary>
			public float HeavyDutyReloadMultiplier;

			/// <summary>
			/// The Mega weight. It is nonzero on only three entries: 10 on VeryHardCivilian and
			/// TradersHavenLurker, and 25 on HardPirateHeavyduty. HardCivilian writes Mega = 0
			/// explicitly, which gives the same result as leaving it out.
			/// </summary>
			public int Mega;
			/// <summary>
			/// Every entry sets this to 3, the same as the MachineGun and Shotgun multipliers.
			/// </summary>
			public float MegaReloadMultiplier;
			
			/// <summary>
			/// The Fire weight. It ranges from 5 on several pirate entries up to 200 on
			/// HardPirateFire. That entry also has Mortar 100 and no Regular weight, so Fire and
			/// Mortar are its only nonzero weights.
			/// </summary>
			public int Fire;
			/// <summary>
			/// Every entry sets this to 3.5. It is the only fractional multiplier in the table,
			/// which is one case the float type covers.
			/// </summary>
			public float FireReloadMultiplier;
			
			/// <summary>
			/// The MachineGun weight. It is highest on HardPirateMachinegun at 200, where Regular
			/// is 100 and every other weight is left at 0. HardPirateFire writes MachineGun = 0
			/// explicitly, which equals omitting it.
			/// </summary>
			public int MachineGun;
			/// <summary>
			/// Every entry sets this to 3.
			/// </summary>
			public float MachineGunReloadMultiplier;
			
			/// <summary>
			/// The Mortar weight. Navy entries carry it from the easiest tier up: 25 on both easy
			/// navy entries, 50 on MediumNavy and 75 on the hard navy pair. The pirate mortar
			/// variants use 33, and MediumPirateMixed uses 25.
			/// </summary>
			public int Mortar;
			/// <summary>
			/// Entries use one of two values here. Easy and medium entries have 7. HardNavy,
			/// VeryHardNavy, Orlogg, GhostShip and the hard and very hard pirate entries have 5.
			/// Measured against Regular's 1, that is seven versus five times the baseline.
			/// </summary>
			public float MortarReloadMultiplier;

			/// <summary>
			/// The Shotgun weight. It is highest on HardPirateShotgun at 200, alongside Regular
			/// 100. Other pirate entries use 15 or 25, and no civilian or navy entry sets it.
			/// </summary>
			public int Shotgun;
			/// <summary>
			/// Every entry sets this to 3. HardPirateShotgun lists it before
			/// MortarReloadMultiplier, but the order of assignments in an object initializer does
			/// not change the result.
			/// </summary>
			public float ShotgunReloadMultiplier;
		}
	}
}
