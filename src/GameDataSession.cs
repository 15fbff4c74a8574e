/*
 * Holds the game's save data in two parts: a persistent record, loaded from disk when this object
 * is built, and the state of the current playthrough. ResetPlaythroughData banks pending gold into
 * the persistent stash, saves, clears the playthrough and calls InitPlaythroughData.
 * InitPlaythroughData rolls the starting health, cargo and crew from a generator seeded by the
 * playthrough hash, scaled by a cache of perk modifiers that AddGamePerk and RemoveGamePerk keep
 * up to date. The On... statistic methods write per-ship records keyed by the current
 * PlayerShipId, so that id must be set before they run. Only ResetPersistentData,
 * ResetPlaythroughData and OnFinishedTutorial write the persistent data to disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Encounters = encounters4;
using UnityEngine;
using EvbeDex;

public sealed class GameDataSession
{
	public GameParameters.LootTable.LootTableEntry portLootTable = null;
	
	/// <summary>
	/// Data kept across playthroughs. Setters and the On... statistic methods change it only in
	/// memory; it reaches disk on the next TrySaveGameDataPersistent call in this class.
	/// </summary>
	private readonly GameDataPersistent persistent = null;
	private readonly GameDataPlaythrough playthrough = null;
	/// <summary>
	/// Running sum of every active perk's modifier per modifier type. AddGamePerk adds to it,
	/// RemoveGamePerk subtracts from it, and ResetPlaythroughData zeroes it; CalcModiferMul and
	/// CalcModiferAdd read it.
	/// </summary>
	private readonly Dictionary<TetraModifier.ModifierType, TetraModifier.ModifierValue> gameModifierCache = null;
	/// <summary>
	/// Lives only in memory for this object's lifetime; ResetPlaythroughData does not clear it.
	/// </summary>
	private HashSet<TetraPlayerShipId> hasPlayedWithShipIdThisSession = null;
	
	public event Action onInventoryChanged;
	
	public GameDataSession()
	{
		// A missing or unreadable save both fall back to a default persistent record.
		if (!GameDataLoadSave.HasGameDataPersistent() || !GameDataLoadSave.TryLoadGameDataPersistent(ref this.persistent))
		{
			this.persistent = new GameDataPersistent();
		}
		
		playthrough = new GameDataPlaythrough();
		// Every modifier type gets a zero entry up front, so the dictionary lookups in
		// CalcModiferMul and CalcModiferAdd always find a key.
		gameModifierCache = TetraModifier.ModifierTypeArray.ToDictionary(modifier => modifier, modifier => new TetraModifier.ModifierValue(0));
		hasPlayedWithShipIdThisSession = new HashSet<TetraPlayerShipId>();
	}
	
	public void ResetPersistentData()
	{
		persistent.Reset();
		
		GameDataLoadSave.TrySaveGameDataPersistent(persistent);
	}
	
	/// <summary>
	/// Gold collected during the run is kept only when the run ended in a win or a loss; for any
	/// other reset state the pending gold is dropped. The persistent data is saved in every case.
	/// </summary>
	public void ResetPlaythroughData(PlaythroughResetState resetState)
	{
		// save remaining gold
		
		if (resetState == PlaythroughResetState.PlayerWon || resetState == PlaythroughResetState.PlayerLost)
		{
			persistent.goldstash += playthrough.goldstashPending;
		}
		GameDataLoadSave.TrySaveGameDataPersistent(persistent);
		
		// reset everything else
		
		playthrough.hash = TetraMath.HashFnv1a32();
		playthrough.goldstashPending = 0;
		playthrough.playerShipId = TetraPlayerShipId.Invalid;
		playthrough.karma = 0.0f;
		playthrough.numMapsPassed = 0;
		playthrough.numNodesPassed = 0;
		playthrough.shipHealthCapacity = 0.0f;
		playthrough.shipHealthAmount = 0.0f;
		playthrough.gameOverReason = PlaythroughGameOverReason.None;
		
		playthrough.mapState.Reset();
		
		playthrough.encounterQueue.Clear();
		playthrough.encounterHistory.Clear();
		
		playthrough.crewMemberData.Clear();
		
		for (int i = 0, n = Inventory.inventoryTypeArray.Length; i < n; i++)
		{
			Inventory.InventoryType inventoryType = Inventory.inventoryTypeArray[i];
			
			playthrough.inventoryAmount[inventoryType] = 0;
		}
		
		for (int i = 0, n = Inventory.cargoTypeArray.Length; i < n; i++)
		{
			playthrough.numCargoStolen[Inventory.cargoTypeArray[i]] = 0;
		}
		
		for (int i = 0, n = TetraModifier.ModifierTypeArray.Length; i < n; i++)
		{
			// Zeroing the cache here, together with clearing gamePerks below, keeps the cache
			// matching the perk list. Because this happens before InitPlaythroughData, the
			// starting values are rolled with no perk modifiers.
			gameModifierCache[TetraModifier.ModifierTypeArray[i]] = 0;
		}
		
		playthrough.gamePerks.Clear();
		
		playthrough.playerShipLayoutCustomization.Clear();
		playthrough.brokenRooms.Clear();
		
		playthrough.hasSeenVoodoo.Clear();	
		
		InitPlaythroughData();
	}
	
	public void InitPlaythroughData()
	{
		// One generator serves every roll below in a fixed order: ammo, food, gold, spell charges,
		// crew count, then crew names. Inserting or reordering a draw changes the values every
		// later draw gets.
		var rng = new TetraMath.Random(playthrough.hash);
		
		playthrough.karma = GameParameters.TweakData.initialKarma;
		playthrough.shipHealthCapacity = CalcModiferMulAdd(GameParameters.TweakData.initialShipHP, TetraModifier.ModifierType.ShipHpMul, TetraModifier.ModifierType.ShipHpAdd);
		// Starting health is full. Capacity has to be set first, because the amount copies it.
		playthrough.shipHealthAmount = playthrough.shipHealthCapacity;
		
		// The rolled count is multiplied, then added to. For example, a roll of 10 with an AmmoMul
		// total of 0.25 and an AmmoAdd total of 2 gives 10 + 10 * 0.25 + 2 = 14.5 before the int
		// cast.
		playthrough.inventoryAmount[Inventory.CargoType.Ammo] = (int)CalcModiferMulAdd(rng.RandRange(GameParameters.TweakData.initialAmmoCountMin, 1 + GameParameters.TweakData.initialAmmoCountMax),
																					  TetraModifier.ModifierType.AmmoMul, TetraModifier.ModifierType.AmmoAdd);
		
		playthrough.inventoryAmount[Inventory.CargoType.Food] = (int)CalcModiferMulAdd(rng.RandRange(GameParameters.TweakData.initialFoodCountMin, 1 + GameParameters.TweakData.initialFoodCountMax),
																					 TetraModifier.ModifierType.FoodMul, TetraModifier.ModifierType.FoodAdd);
		
		playthrough.inventoryAmount[Inventory.CargoType.Gold] = (int)CalcModiferMulAdd(rng.RandRange(GameParameters.TweakData.initialGoldCountMin, 1 + GameParameters.TweakData.initialGoldCountMax),
																					 TetraModifier.ModifierType.GoldMul, TetraModifier.ModifierType.GoldAdd);
		
		playthrough.inventoryAmount[Inventory.CargoType.SpellCharge] = (int)CalcModiferMulAdd(rng.RandRange(GameParameters.TweakData.initialSpellChargesCountMin, 1 + GameParameters.TweakData.initialSpellChargesCountMax),
																							 TetraModifier.ModifierType.SpellChargeMul, TetraModifier.ModifierType.SpellChargeAdd);
		
		playthrough.crewMemberData.Clear();
		
		var captain = GameParameters.CrewTable.crew.FirstOrDefault(c  => c.ID == "captain");
		// A missing captain is only logged. Setup carries on, and the loop below still starts at
		// 1, so the crew ends up one member smaller.
		if (captain == null)
		{
			Debug.LogErrorFormat("[GameDataSession::InitPlaythroughData] Couldn't find a valid captain in crew table data.");
		}
		else
		{
			AddCrewMember(captain, 2, "Captain");
		}
		
		var maxCrewMembers = (int)CalcModiferMulAdd(rng.RandRange(GameParameters.TweakData.initialCrewCountMin, 1 + GameParameters.TweakData.initialCrewCountMax),
																			 TetraModifier.ModifierType.CrewMul, TetraModifier.ModifierType.CrewAdd);
		// The loop starts at 1 because the captain fills the first slot. A rolled count of 4 adds
		// three more members, in rooms 3, 4 and 5; the captain sits in room 2.
		for (var i=1; i < maxCrewMembers; ++i)
		{
			var useMsTable = playthrough.playerShipId == TetraPlayerShipId.GhostShip;
			var template = GameData.CreateRandomCrewTableEntry(useMsTable);
			// "male" in any letter case maps to 1, and every other value maps to 0.
			var gender = (RandomNames.CaptainGender)((template.gender.ToLower()=="male") ? 1 : 0);
			var name = RandomNames.GetCaptainName(rng, gender, EncounterFaction.Pirate);
			AddCrewMember(template, room:2+i, optionalCrewMemberName:name);
		}
	}
	
	public TetraModifier.ModifierValue CalcModiferMulAdd(TetraModifier.ModifierValue v, TetraModifier.ModifierType mul, TetraModifier.ModifierType add)
	{
		v = CalcModiferAdd(CalcModiferMul(v, mul), add);
		
		return v;
	}
	
	/// <summary>
	/// Sums the listed multiplier modifiers and scales v by one plus that sum. For example, v = 100
	/// with totals 0.2 and 0.1 gives 100 + 100 * 0.3 = 130. With no types given, v comes back
	/// unchanged.
	/// </summary>
	public TetraModifier.ModifierValue CalcModiferMul(TetraModifier.ModifierValue v, params TetraModifier.ModifierType[] mul)
	{
		TetraModifier.ModifierValue mod = 0.0f;
		for (int i=0, n=mul.Length; i<n; ++i)
		{
			mod += gameModifierCache[mul[i]];
		}
		
		v = v + v * mod;
		
		return v;
	}
	
	/// <summary>
	/// Adds each listed additive modifier's cached total to v in turn.
	/// </summary>
	public TetraModifier.ModifierValue CalcModiferAdd(TetraModifier.ModifierValue v, params TetraModifier.ModifierType[] add)
	{
		for (int i=0, n=add.Length; i<n; ++i)
		{
			v = v + gameModifierCache[add[i]];
		}
		
		return v;
	}
	
	public void OnDefeatGhostShipWithKraken()
	{
		// Set in memory only; it is written to disk at the next save.
		persistent.defeatedGhostShipWithKraken = true;
	}
	
	public bool HasDefeatedGhostShipWithKraken()
	{
		return persistent.defeatedGhostShipWithKraken;
	}
	
	public void OnFinishedTutorial()
	{
		persistent.hasPlayedTutorial = true;
		// Saved at once, before the tracking event is sent.
		GameDataLoadSave.TrySaveGameDataPersistent(persistent);
		
		EvbeDex.Tracking.Track("rg_tutorial_ended").Submit();
	}
	
	public bool HasPlayedTutorial()
	{
		return persistent.hasPlayedTutorial;
	}

	public void OnPlayWithShipThisSession(TetraPlayerShipId playerShipId)
	{
		hasPlayedWithShipIdThisSession.Add(playerShipId);
	}

	public bool HasPlayedWithShipThisSession(TetraPlayerShipId playerShipId)
	{
		return hasPlayedWithShipIdThisSession.Contains(playerShipId);
	}

	public bool HasNewItemToEquip()
	{
		return playthrough.hasNewItemToEquip;
	}

	public void OnRemindToEquip()
	{
		playthrough.hasNewItemToEquip = false;
	}

	public int GoldstashPersistent
	{
		get
		{
			return persistent.goldstash;
		}
		
		set
		{
			// Negative values are clamped to 0.
			persistent.goldstash = Mathf.Max(0, value);
		}
	}
	
	public int GoldstashPending
	{
		get
		{
			return playthrough.goldstashPending;
		}
	}
	
	public bool HasUnlockedShip(TetraPlayerShipId shipId)
	{
		return persistent.unlockedShips.Contains(shipId);
	}

	public void AddUnlockedShip(TetraPlayerShipId shipId)
	{
		// The Contains check keeps ship ids unique in the list. This method does not save.
		if (!persistent.unlockedShips.Contains(shipId))
		{
			persistent.unlockedShips.Add(shipId);
		}		
	}

	public void SetBrokenRooms(List<int> list)
	{
		// Keeps a reference to the caller's list rather than a copy, so later changes to that list
		// show up here.
		playthrough.brokenRooms = list;
	}

	public void GetBrokenRooms(List<int> list)
	{
		// Copies the rooms into the caller's list, clearing it first, so the stored list is not
		// handed out.
		list.Clear();
		for (int i=0; i < playthrough.brokenRooms.Count; ++i)
		{
			list.Add(playthrough.brokenRooms[i]);
		}
	}

	public List<CrewMemberData> CrewMemberData
	{
		get
		{
			return playthrough.crewMemberData;
		}
	}

	public void SetCrewMemberData(List<CrewMemberData> data)
	{
		// Replaces the contents of the existing list rather than the list itself, so references
		// obtained earlier from CrewMemberData stay valid.
		playthrough.crewMemberData.Clear();
		playthrough.crewMemberData.AddRange(data);
		OnChangeCrewMembers();
		if (onInventoryChanged != null)
		{
			onInventoryChanged();
		}
	}
	
	public uint PlaythroughHash
	{
		get
		{
			return playthrough.hash;
		}
	}

	public float ShipHealthCapacity
	{
		get
		{
			return playthrough.shipHealthCapacity;
		}

		set
		{
			playthrough.shipHealthCapacity = Mathf.Max(0.0f, value);
		}
	}
	
	public float ShipHealthCapacityVisualized
	{
		get
		{
			// Scales the capacity by 100 and rounds up, so 0.853 becomes 86.
			return Mathf.CeilToInt(100.0f * playthrough.shipHealthCapacity);
		}
	}
	
	public float ShipHealthAmount
	{
		get
		{
			return playthrough.shipHealthAmount;
		}

		set
		{
			// Clamped against the current capacity. When both change, the capacity must be set
			// first for the new limit to apply.
			playthrough.shipHealthAmount = Mathf.Clamp(value, 0.0f, playthrough.shipHealthCapacity);
			
			if (onInventoryChanged != null)
			{
				onInventoryChanged();
			}
		}
	}
	
	public float ShipHealthAmountNormalized
	{
		get
		{
			// When capacity is 0, this float division gives NaN (for 0/0) or infinity rather than
			// throwing.
			return playthrough.shipHealthAmount / playthrough.shipHealthCapacity;
		}
	}
	
	public float ShipHealthAmountVisualized
	{
		get
		{
			return TetraHelpers.FormatHealthToVisual(playthrough.shipHealthAmount, playthrough.shipHealthCapacity);
		}
	}
	
	public PlaythroughGameOverReason GameOverReason
	{
		get
		{
			return playthrough.gameOverReason;
		}
		
		set
		{
			playthrough.gameOverReason = value;
		}
	}
	
	public TetraMapState MapState
	{
		get
		{
			return playthrough.mapState;
		}
	}

	public Queue<Encounters.Encounter> EncounterQueue
	{
		get
		{
			return playthrough.encounterQueue;
		}
	}

	public List<Encounters.Encounter> EncounterHistory
	{
		get
		{
			return playthrough.encounterHistory;
		}
	}

	public float Karma
	{
		get
		{
			return playthrough.karma;
		}

		set
		{
			// Kept within -1 to 1 here. InitPlaythroughData writes the field directly, so the
			// initial value skips this clamp.
			playthrough.karma = Mathf.Clamp(value, -1.0f, 1.0f);
		}
	}

	public TetraPlayerShipId PlayerShipId
	{
		get
		{
			return playthrough.playerShipId;
		}

		set
		{
			playthrough.playerShipId = value;
		}
	}

	public int NumMapsPassed
	{
		get
		{
			return playthrough.numMapsPassed;
		}

		set
		{
			playthrough.numMapsPassed = value;
			// Setting the map count also updates the per-ship record for most maps travelled.
			OnTravelMap(value);
		}
	}
	
	public int NumNodesPassed
	{
		get
		{
			return playthrough.numNodesPassed;
		}

		set
		{
			playthrough.numNodesPassed = value;
		}
	}
	
	public bool HasSeenVoodoo(Inventory.VoodooType voodooType)
	{
		return playthrough.hasSeenVoodoo.Contains(voodooType);
	}
	
	public void SetHasSeenVoodoo(Inventory.VoodooType voodooType)
	{
		playthrough.hasSeenVoodoo.Add(voodooType);
	}

	public int GetInventoryAmount(Inventory.InventoryType inventoryType) 
	{ 
		return playthrough.inventoryAmount[inventoryType]; 
	}

	public Dictionary<Inventory.InventoryType, int> GetInventory()
	{
		return playthrough.inventoryAmount;
	}

	public void SetInventoryAmount(Inventory.InventoryType inventoryType, int value) 
	{ 
		// Amounts never drop below 0. A removal larger than the stock simply empties it.
		playthrough.inventoryAmount[inventoryType] = Mathf.Max(0, value); 
	}
	
	public void ChangeInventoryAmount(Inventory.InventoryType inventoryType, int delta, bool alreadyInPossession = false)
	{
		// For example, 5 gold with a delta of -10 becomes 0.
		SetInventoryAmount(inventoryType, playthrough.inventoryAmount[inventoryType] + delta);
		
		if (inventoryType.cargoType == Inventory.CargoType.Gold && delta > 0)
		{
			// Pending gold only grows. Spending gold lowers the inventory but not the amount
			// banked at the end of a run.
			playthrough.goldstashPending += delta;
		}
		
		if (inventoryType.mainType == Inventory.MainType.Cannon || inventoryType.mainType == Inventory.MainType.Voodoo)
		{
			// A positive change to a cannon or voodoo item flags it as new to equip, unless the
			// caller says the player already had it.
			if (delta > 0 && !alreadyInPossession)
			{
				playthrough.hasNewItemToEquip = true;
			}
		}

		// Raised on every call, even when delta is 0.
		if (onInventoryChanged != null)
		{
			onInventoryChanged();
		}
	}
	
	public bool HasInventoryOfType(Inventory.MainType inventoryType)
	{
		// True as soon as any entry of that main type has a positive amount.
		foreach (var inv in playthrough.inventoryAmount)
		{
			if (inv.Key.mainType == inventoryType && inv.Value > 0)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public ShipUnlock.ShipUnlockData ShipUnlockData
	{
		get 
		{ 
			return persistent.shipUnlockData; 
		}
	}
	
	public bool HasGamePerk(TetraModifier.Perk perk)
	{
		return playthrough.gamePerks.Contains(perk);
	}
	
	public void AddGamePerk(TetraModifier.Perk perk)
	{
		// Each of the perk's modifiers is added to the cache. Adding a perk twice therefore counts
		// its modifiers twice.
		playthrough.gamePerks.Add(perk);
		
		for (int i=0, n=perk.modifiers.Length; i<n; ++i)
		{
			var modifier = perk.modifiers[i];
			
			gameModifierCache[modifier.Key] += modifier.Value;
		}
	}
	
	public void RemoveGamePerk(TetraModifier.Perk perk)
	{
		// The subtraction runs whether or not Remove found the perk. The cache stays correct only
		// when the perk was added before.
		playthrough.gamePerks.Remove(perk);

		for (int i=0, n=perk.modifiers.Length; i<n; ++i)
		{
			var modifier = perk.modifiers[i];
			
			gameModifierCache[modifier.Key] -= modifier.Value;
		}
	}

	public Dictionary<shipview.ShipLayout.Location, shipview.ShipLayout.RoomDefinition> PlayerShipLayoutCustomization
	{	
		get
		{
			return playthrough.playerShipLayoutCustomization;
		}
	}
	
	public void OnReachEncounter(EncounterType encounterType)
	{
		++persistent.shipUnlockData.numEncountersReached[playthrough.playerShipId][encounterType];
	}
	
	public void OnSurviveEncounter(EncounterType encounterType)
	{
		++persistent.shipUnlockData.numEncountersSurvived[playthrough.playerShipId][encounterType];
		
		// Counts history entries from the newest back to the latest one of this encounter type. If
		// no entry has this type, the streak is the whole history length. For example, with
		// history [A, B, C, B], surviving A gives a streak of 3. If the surviving encounter is
		// already the last entry, the streak is 0.
		int streak = 0;
		for (int i=playthrough.encounterHistory.Count-1; i>=0; --i)
		{
			var encounter = playthrough.encounterHistory[i];
			
			if (encounter.encounterType == encounterType)
			{
				break;
			}
			
			++streak;
		}

		var mapsTravelledMax = persistent.shipUnlockData.numMapsTravelledSinceEncounterMax[playthrough.playerShipId][encounterType];
		if (streak > mapsTravelledMax)
		{
			persistent.shipUnlockData.numMapsTravelledSinceEncounterMax[playthrough.playerShipId][encounterType] = streak;
		}
	}
	
	public void OnBattleVictory(EncounterFaction encounterFaction, int cannonsFired)
	{
		++persistent.shipUnlockData.numShipsSunk[playthrough.playerShipId][encounterFaction];
		
		int battles = 0;
		// Every victory in the whole history is counted, not just the current one. The bit test
		// also counts outcomes that carry other flags alongside PlayerVictory.
		for (int i=0, n=playthrough.encounterHistory.Count; i<n; ++i)
		{
			var encounter = playthrough.encounterHistory[i];

			if ((encounter.battleOutcome & BattleOutcome.PlayerVictory) != 0)
			{
				++battles;
			}
		}
		
		if (battles > persistent.shipUnlockData.numBattlesMax[playthrough.playerShipId])
		{
			persistent.shipUnlockData.numBattlesMax[playthrough.playerShipId] = battles;
		}
		
		// Records the fewest cannons fired in any won battle for this ship.
		if (cannonsFired < persistent.shipUnlockData.numCannonsFiredInBattlesWonMin[playthrough.playerShipId])
		{
			persistent.shipUnlockData.numCannonsFiredInBattlesWonMin[playthrough.playerShipId] = cannonsFired;
		}
	}
	
	public void OnCargoPurchase(Inventory.CargoType cargoType, int amount)
	{
		persistent.shipUnlockData.numCargoPurchased[playthrough.playerShipId][cargoType] += amount;
	}
	
	public void OnCargoSteal(Inventory.CargoType cargoType, int amount)
	{
		persistent.shipUnlockData.numCargoStolen[playthrough.playerShipId][cargoType] += amount;

		playthrough.numCargoStolen[cargoType] += amount; // need to track this in playthrough data because it doesn't increase with each cargo

		// The persistent maximum is compared with this playthrough's total, not with the single
		// theft amount.
		if (persistent.shipUnlockData.numCargoStolenMax[playthrough.playerShipId][cargoType] < playthrough.numCargoStolen[cargoType])
		{
			persistent.shipUnlockData.numCargoStolenMax[playthrough.playerShipId][cargoType] = playthrough.numCargoStolen[cargoType];
		}
	}
	
	/// To be called when the player mouseup-s on a room and so active inventory might change.
	/// Checks if inventory configuration is unique so that player gets unlock.
	public void OnChangeRoom()
	{
        // read the current state of ship:
        //  - get ship layout
		//  - restore customized rooms
		var prefab = ShipViewResourceManager.LoadPlayerShipInside(playthrough.playerShipId.ToString());
        // A missing prefab is logged, but the method goes on to use it.
        if (prefab == null)
        {
            Debug.LogError("Could not find player ship inside for "+playthrough.playerShipId);
        }
        var layout = EvbeDex.Find.ComponentOnGameObject<shipview.ShipLayout>(this, prefab);
		var playerShipLayoutCustomization = playthrough.playerShipLayoutCustomization;
		
		var shipInventoryConfig = new Dictionary<Inventory.InventoryType, int>();
		
		// Walks every grid cell, row by row. A customized room replaces the layout's default for
		// that cell, and each cannon or voodoo room adds one to the count for its item type.
		for (var j = 0; j < shipview.ShipLayout.maxRows; ++j)
		{
			for (var i = 0; i < shipview.ShipLayout.maxColumns; ++i)
			{
				var loc = new shipview.ShipLayout.Location(i, j);
				shipview.ShipLayout.RoomDefinition r;
                if (!playerShipLayoutCustomization.TryGetValue(loc, out r))
				{
					r = layout.GetRoom(loc);
				}
				
				if (r.type == shipview.RoomType.Cannon)
				{
					if (!shipInventoryConfig.ContainsKey(r.cannonType))
					{
						shipInventoryConfig.Add(r.cannonType, 0);
					}
					shipInventoryConfig[r.cannonType]++;
                }
                else if (r.type == shipview.RoomType.Voodoo)
                {
                    if (!shipInventoryConfig.ContainsKey(r.voodooType))
                    {
                        shipInventoryConfig.Add(r.voodooType, 0);
                    }
                    shipInventoryConfig[r.voodooType]++;
                }
			}
		}
		
		// is this config an MVP?
		var inventoryConfigs = persistent.shipUnlockData.inventoryConfigs[playthrough.playerShipId];
		// The current set of item types is recorded only if no saved set already contains all of
		// them; counts are ignored. For example, with {A, B, C} saved, {A, B} is skipped and {A,
		// D} is added. An empty set is added only when the list is empty.
		if (!inventoryConfigs.Any((invList) => shipInventoryConfig.Keys.All(invType => invList.Contains(invType))))
		{
			inventoryConfigs.Add(shipInventoryConfig.Keys.ToArray());
		}
		
		// validate item unlocks
		var numInventoryEquipped = new Dictionary<Inventory.MainType, int>();
		// Folds the per-type counts into totals per main type, such as all cannon rooms together.
		foreach (var kvp in shipInventoryConfig)
		{
			if (!numInventoryEquipped.ContainsKey(kvp.Key.mainType))
			{
				numInventoryEquipped[kvp.Key.mainType] = 0;
			}
			
			numInventoryEquipped[kvp.Key.mainType] += kvp.Value;
		}
		
		foreach (var kvp in numInventoryEquipped)
		{
			int invMax = 0;
			// A main type with no record yet reads as 0.
			persistent.shipUnlockData.numInventoryEquippedMax[playthrough.playerShipId].TryGetValue(kvp.Key, out invMax);
			
			if (kvp.Value > invMax)
			{
				persistent.shipUnlockData.numInventoryEquippedMax[playthrough.playerShipId][kvp.Key] = kvp.Value;
			}
		}
	}
	
	public void OnRepairShip(float deltaPercent)
	{
		// Keeps only the largest single repair for this ship.
		if (deltaPercent > persistent.shipUnlockData.shipRepairHpMax[playthrough.playerShipId])
		{
			persistent.shipUnlockData.shipRepairHpMax[playthrough.playerShipId] = deltaPercent;
		}
	}
	
	public void OnTravelMap(int mapCount)
	{
		if (mapCount > persistent.shipUnlockData.numMapsTravelledMax[playthrough.playerShipId])
		{
			persistent.shipUnlockData.numMapsTravelledMax[playthrough.playerShipId] = mapCount;
		}
	}
	
	public void OnChangeCrewMembers()
	{
		if (persistent.shipUnlockData.numCrewMax[playthrough.playerShipId] < this.CrewMemberData.Count)
		{
			persistent.shipUnlockData.numCrewMax[playthrough.playerShipId] = this.CrewMemberData.Count;
		}
	}

	public void MakeRandomCrewMemberSick(TetraMath.Random rng)
	{
		// Picks from the full crew list, captain included.
		var crewMember = rng.PickRandom(playthrough.crewMemberData);
		MakeCrewMemberSick(rng, crewMember);
	}

	public void MakeCrewMemberSick(TetraMath.Random rng, CrewMemberData crewMember)
	{
		// The maximum gets the same +1 as the starting rolls in InitPlaythroughData.
		crewMember.sickForNumNodes = rng.RandRange(GameParameters.TweakData.crewMemberSickMinNodes, GameParameters.TweakData.crewMemberSickMaxNodes + 1);
	}

	public void AddCrewMember(GameParameters.CrewTable.CrewTableEntry crewTemplate, int room = -1, string optionalCrewMemberName = null)
	{
		// if no name given, pick one at random
		if (optionalCrewMemberName == null)
		{
			var gender = (RandomNames.CaptainGender)((crewTemplate.gender.ToLower()=="male") ? 1 : 0);
			// A fresh generator is used here rather than the playthrough-seeded one, so these
			// names are not derived from the playthrough hash.
			optionalCrewMemberName = RandomNames.GetCaptainName(new TetraMath.Random(), gender, EncounterFaction.Pirate);
		}

		// add dat crew guy :)
		playthrough.crewMemberData.Add(new CrewMemberData
		{
			templateID = crewTemplate.ID,
			name = optionalCrewMemberName != null ? optionalCrewMemberName : "crew" + playthrough.crewMemberData.Count + "_" + crewTemplate.ID,
			assignedRoom = room,
			health = 1f
		});
		// Called for each member added, so the crew record updates even partway through a batch.
		OnChangeCrewMembers();
	}
	
	public void Add(GameStateDelta delta)
	{
	// apply player ship deltas
		Karma += delta.karma;
		// Health goes through its clamp before the capacity changes, so it is capped by the old
		// capacity. With capacity 1 and health 1, a delta of +0.5 to both leaves health at 1 and
		// raises capacity to 1.5.
		ShipHealthAmount += delta.shipHealthAmount;
		ShipHealthCapacity += delta.shipHealthCapacity;
		
        // add crew members to ship
		for (int i=0, n=delta.crewMembers.Count; i<n; ++i)
		{
            // Members added from a delta get no room (-1) and a random name.
            AddCrewMember(delta.crewMembers[i], -1, null);
		}
		
	// apply inventory deltas
		for (int i=0, n=Inventory.inventoryTypeArray.Length; i<n; ++i)
		{
			var inventoryType = Inventory.inventoryTypeArray[i];
            // Every inventory type is applied, even those with a zero delta, so onInventoryChanged
            // fires once per type. Any positive cannon or voodoo delta sets the new-item flag.
            ChangeInventoryAmount(inventoryType, delta.inventoryAmount[inventoryType], alreadyInPossession: false);
		}
	}
}
