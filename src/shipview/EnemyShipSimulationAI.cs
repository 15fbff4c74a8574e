/*
 * Runs an abstract simulation of an enemy ship's crew and rooms. SetupShip builds a random crew
 * and cannon rooms from a ship table entry, and it must run before the scene is ready or
 * OnSceneReady throws. Simulate, called from outside once per logic tick, counts down the
 * intrusion timers and may call SendIntruders. SendIntruders takes live crew off duty, reassigns
 * the rest to rooms by strategy and spawns intruders through the Crew component. After every
 * reassignment, UpdateStatus recomputes firepower and maneuverability from the manned rooms.
 * OnEnemyIntruderEscapedAlive returns one intruder to duty and restarts the cooldown.
 */
using UnityEngine;
using System.Collections.Generic;

namespace shipview
{
	public class EnemyShipSimulationAI : MonoBehaviour
	{
		public string shipName;
		public float maxHealth;

		public IntrusionStrategy intrusionPolicy;
		public CrewStrategy crewStrategy;
		public float accuracy;
		
		public List<RoomState> rooms;
		public List<CrewMemberState> crewMembers;

		/// <summary>
		/// The sum of firepower buffs from manned rooms, never below 1.
		/// </summary>
		public float currentFirePower;
		/// <summary>
		/// The sum of maneuverability buffs from manned rooms. It has no floor.
		/// </summary>
		public float currentManeuverabilityBuff;

		/// <summary>
		/// Counts down by AILogicLoopFrequencySeconds per Simulate call, not by real time.
		/// </summary>
		public float firstIntrusionTimer = 0;
		public float intrusionCooldownTimer = 0;
		public float baseManeuverabilityMultiplier;

		private Crew crew;
		private Ship ship;
		private ShipViewSettings shipViewSettings;
		private EnemyShip enemyShip;
		private bool shipIsSetup;

		public bool isGhostShip = false;

		[System.Serializable]
		public class RoomState
		{
			public float roomFirePowerBuff = 0; // 0-1
			public float roomManouverabilityBuff = 0; // 0-1
			public bool isOnFire;
			public RoomType type;
			public CannonDefinition cannonSettings;
			/// <summary>
			/// A new room starts with a full cooldown plus reload still to go.
			/// </summary>
			public float timeLeftUntilLoaded = 0;
			public CrewMemberState mannedBy;

			/// <summary>
			/// A room whose crew member has died counts as unmanned, even before reassignment
			/// clears mannedBy.
			/// </summary>
			public bool IsManned { get { return mannedBy != null && mannedBy.isAlive; } }
		}

		[System.Serializable]
		public class CrewMemberState
		{
			public bool isAssigned = false;
			public bool isCurrentlyIntruding = false;
			public bool isAlive = true;
		}

		private void Awake()
		{
			crew = EvbeDex.Find.ComponentOnGameObject<Crew>(this);
			ship = EvbeDex.Find.ComponentOnGameObject<Ship>(this);
			shipViewSettings = ShipViewSettings.Instance;

			SceneBuilder.AddCallbackOnSceneReady(OnSceneReady);
		}

		private void OnSceneReady()
		{
			// Checked once, when the scene becomes ready.
			if(!shipIsSetup)
			{
				throw new System.Exception("Enemy ship has not been given any configuration!!!");
			}
		}

		public void Simulate()
		{
			float logicLoopFrequency = shipViewSettings.AILogicLoopFrequencySeconds;
			// With a period of 0.5 seconds, a timer of 10 reaches zero after 20 calls.
			if (firstIntrusionTimer > 0){ firstIntrusionTimer -= logicLoopFrequency; }
			if (intrusionCooldownTimer > 0) { intrusionCooldownTimer -= logicLoopFrequency;}
			// Both timers must have run out, and then a roll from 0 to 100 is compared with the
			// policy's probability.
			if (firstIntrusionTimer <= 0 && intrusionCooldownTimer <= 0 && UnityEngine.Random.Range(0f, 100f) < CalculateIntrusionProbability0To100())
			{
				SendIntruders();
			}
		}

		private float CalculateIntrusionProbability0To100()
		{
			// The chances per roll are Never 0%, Sometimes 35% and AllIn 78%.
			if(intrusionPolicy == IntrusionStrategy.Never)
			{
				return 0f;
			}
			else if(intrusionPolicy == IntrusionStrategy.Sometimes)
			{
				return 35;
			}
			else
			{
				return 78;
			}
		}

		/// <summary>
		/// SetupShip casts integers from the table to this enum, so the order matters: 0 is
		/// ManeuverabilityFirst and 1 is FirepowerFirst.
		/// </summary>
		public enum CrewStrategy
		{
			ManeuverabilityFirst,
			FirepowerFirst
		}

		/// <summary>
		/// The order matters for the cast in SetupShip: 0 is AllIn, 1 is Sometimes and 2 is Never.
		/// </summary>
		public enum IntrusionStrategy
		{
			AllIn,
			Sometimes,
			Never
		}

		public void SetupShip(GameParameters.ShipTable.ShipTableEntry data)
		{
			dbg("<color=green>----------------- ShipSimulationAI.SetupShip() ------------------</color>");
			shipName = data.shipType.ToString();
			// For example, a multiplier of 100 and a rolled HP of 50 give 0.01 * 100 * 50 = 50.
			maxHealth = 0.01f * GameParameters.TweakData.enemyShipHpMultiplier * UnityEngine.Random.Range(data.shipHpMin, data.shipHpMax); ;
			firstIntrusionTimer = ShipViewSettings.Instance.enemyFirstintrusionMinimumTime;
			intrusionPolicy = (IntrusionStrategy)data.intrusionPolicy;
			crewStrategy = (CrewStrategy)data.crewStrategy;
			accuracy = data.accuracy;
			// A random multiplier from 0.8 to 1.2.
			baseManeuverabilityMultiplier = 0.8f + UnityEngine.Random.value * 0.4f;
			crewMembers = new List<CrewMemberState>();
			isGhostShip = data.shipType == TetraAiShipType.GhostShip;
			int minCrew = data.crewMin;
			int maxCrew = data.crewMax;
			for(int i = 0; i < UnityEngine.Random.Range(minCrew, maxCrew); i++)
			{
				CrewMemberState crewMember = new CrewMemberState();
				crewMembers.Add(crewMember);
			}

			rooms = new List<RoomState>();
			ObjectPoolManager objectPool = ObjectPoolManager.Instance;
			ShipViewPrefabs shipPrefabs = ShipViewPrefabs.Instance;

			int minRooms = data.cannonRoomsMin;
			int maxRooms = data.cannonRoomsMax;
			// Each key is a running total of the weights. Regular 50, HeavyDuty 30, Mega 0, Fire
			// 20 and Mortar 0 give keys 50, 80, 80, 100 and 100. A zero weight repeats the
			// previous key, so that type can never be picked.
			var roomTypeWeights = new List<KeyValuePair<int, CannonData>>();
			// CannonData is a struct, so each Add stores its own copy, and reusing cdata does not
			// change earlier entries.
			CannonData cdata;
			// An utterly dumbed-down weighted average selection system, hard-coded for the current amount of cannon types.
			cdata.name = "Regular";
			cdata.probabilityToAppear = data.Regular;
			cdata.reloadMultiplier = data.RegularReloadMultiplier;
			int totalWeight = data.Regular;
			roomTypeWeights.Add(new KeyValuePair<int, CannonData>(totalWeight, cdata));
			cdata.name = "HeavyDuty";
			cdata.probabilityToAppear = data.HeavyDuty;
			cdata.reloadMultiplier = data.HeavyDutyReloadMultiplier;
			totalWeight += data.HeavyDuty;
			roomTypeWeights.Add(new KeyValuePair<int, CannonData>(totalWeight, cdata));
			cdata.name = "Mega";
			cdata.probabilityToAppear = data.Mega;
			cdata.reloadMultiplier = data.MegaReloadMultiplier;
			totalWeight += data.Mega;
			roomTypeWeights.Add(new KeyValuePair<int, CannonData>(totalWeight, cdata));
			cdata.name = "Fire";
			cdata.probabilityToAppear = data.Fire;
			cdata.reloadMultiplier = data.FireReloadMultiplier;
			totalWeight += data.Fire;
			roomTypeWeights.Add(new KeyValuePair<int, CannonData>(totalWeight, cdata));
			cdata.name = "Mortar";
			cdata.probabilityToAppear = data.Mortar;
			cdata.reloadMultiplier = data.MortarReloadMultiplier;
			totalWeight += data.Mortar;
			roomTypeWeights.Add(new KeyValuePair<int, CannonData>(totalWeight, cdata));

			for (int i = 0; i < UnityEngine.Random.Range(minRooms, maxRooms); i++)
			{
				RoomState room = new RoomState();
				room.type = RoomType.FirepowerRoom;
				// The integer roll runs from 0 to totalWeight - 1. In the example, 0-49 picks
				// Regular, 50-79 HeavyDuty and 80-99 Fire. With a total of 0, the roll is 0 and no
				// key exceeds it, so the defaults below apply.
				int randomzor = UnityEngine.Random.Range(0, totalWeight);
				string chosenCannon = "Regular";
				float reload = 1.0f;
				for(int j = 0; j < roomTypeWeights.Count; ++j)
				{
					if (randomzor < roomTypeWeights[j].Key)
					{
						chosenCannon = roomTypeWeights[j].Value.name;
						reload = roomTypeWeights[j].Value.reloadMultiplier;
						break;
					}
				}
				room.cannonSettings = ShipViewResourceManager.LoadCannonDefinition(chosenCannon).GetComponent<CannonDefinition>();
				// The table's reload multiplier for the chosen type is written onto the loaded
				// definition.
				room.cannonSettings.reloadMultiplier = reload;
				room.timeLeftUntilLoaded = room.cannonSettings.cooldownDuration + room.cannonSettings.reloadDuration;
				room.roomFirePowerBuff = 1.0f;
				rooms.Add(room);
				// Mortar rooms also need pools for their fire and glow effects.
				if (chosenCannon == "Mortar")
				{
					objectPool.CreatePoolForObject(shipPrefabs.mortarFireParticle, shipViewSettings.mortarNumberOfFireParticles, -1, -1);
					objectPool.CreatePoolForObject(shipPrefabs.mortarClusterGlowFX, -1, -1, -1);
				}
			}
			// Every ship gets exactly one maneuverability room, added after the cannon rooms.
			RoomState room2 = new RoomState();

			room2.roomManouverabilityBuff = 1;
			room2.type = RoomType.ManouverabilityRoom;
			rooms.Add(room2);

			// Crew must be assigned before the ship counts as set up, so that the first status
			// values are computed.
			ReassignCrewMembers();

			shipIsSetup = true;
		}

		private void ReassignCrewMembers()
		{
			dbg("<color=green>----------------- ShipSimulationAI.ReassignCrewMembers() ------------------</color>");
			List<CrewMemberState> deadCrewmembers = new List<CrewMemberState>();

			foreach(CrewMemberState crewMember in crewMembers)
			{
				// Clears every assignment, so rooms are filled again from scratch in the
				// strategy's order.
				crewMember.isAssigned = false;
				if (!crewMember.isAlive) deadCrewmembers.Add(crewMember);
			}
			foreach (RoomState room in rooms)
			{
				room.mannedBy = null;
			}

			// The room type filled first gets crew first. With 3 crew, 4 cannon rooms and
			// FirepowerFirst, all 3 man cannons and the maneuverability room stays empty.
			if(crewStrategy == CrewStrategy.FirepowerFirst)
			{
				AssignAllPossibleRoomsOfType(RoomType.FirepowerRoom);
				AssignAllPossibleRoomsOfType(RoomType.ManouverabilityRoom);
			}
			else if (crewStrategy == CrewStrategy.ManeuverabilityFirst)
			{
				AssignAllPossibleRoomsOfType(RoomType.ManouverabilityRoom);
				AssignAllPossibleRoomsOfType(RoomType.FirepowerRoom);
			}

			// Dead members are removed only after assignment. GetAvailableCrewMember already skips
			// them, so none are placed in rooms.
			foreach (CrewMemberState dead in deadCrewmembers) { crewMembers.Remove(dead); }

			UpdateStatus();
			UpdateDebugInfo();
		}
		private void UpdateDebugInfo()
		{
			dbg("----------------- EnemyShip Status ------------------");
			dbg("Crew Strategy: " + crewStrategy + "   IntrutionPolicy: " + intrusionPolicy);
			string crewmates = string.Empty;
			int index = 0;
			foreach(var crew in crewMembers)
			{
				// Each member is described as Assigned, Intruding or Unassigned, checked in that
				// order.
				crewmates = crewmates + "Dude#" + index + ": " + (crew.isAssigned ? "Assigned":(crew.isCurrentlyIntruding ? "Intruding":"Unassigned")) + ", ";
				index++;
			}
			dbg(crewmates);

			string rooms_ = string.Empty;
			foreach (var ro in rooms)
			{
				rooms_ = rooms_ + ro.type + " " + (ro.mannedBy != null ? "Manned" : "Unmanned") + ", ";
			}
			dbg(rooms_);

			dbg("Firepower:" + currentFirePower + "  Maneuverability:"+ currentManeuverabilityBuff);

			dbg("-------------- End of EnemyShip Status --------------\n");
		}

		private void AssignAllPossibleRoomsOfType(RoomType roomType)
		{
			foreach(RoomState room in rooms)
			{
				// Stops at the first room of this type that cannot be filled, because no crew are
				// left for the rest.
				if(room.type == roomType && room.mannedBy == null)
				{
					CrewMemberState availableCrewMember = GetAvailableCrewMember();
					if (availableCrewMember != null)
					{
						room.mannedBy = availableCrewMember;
						availableCrewMember.isAssigned = true;
					}
					else { break; }
				}
			}
		}

		private void UpdateStatus()
		{
			currentFirePower =  0;
			currentManeuverabilityBuff = 0;
			
			foreach(var room in rooms)
			{
				if(room.IsManned)
				{
					currentFirePower += room.roomFirePowerBuff;
					currentManeuverabilityBuff += room.roomManouverabilityBuff;
				}
			}
			// With two manned cannon rooms the firepower is 2. With none it is raised to 1.
			currentFirePower = Mathf.Max(1.0f, currentFirePower);
		}

		private int CountMannedRoomsOfType(RoomType roomType)
		{
			int count = 0;
			foreach(var room in rooms)
			{
				if (room.type == roomType && room.IsManned)
				{
					count++;
				}
			}
			return count;
		}

		private void PullCrewMembersForIntrusionAndReassignCrew(int amount)
		{
			// Marks the first live members in list order. Only live members reduce amount, and the
			// check comes after marking, so callers pass a positive amount.
			foreach(var crew in crewMembers)
			{
				if(crew.isAlive)
				{
					crew.isCurrentlyIntruding = true;
					amount--;
				}
				if (amount <= 0) break;
			}
			ReassignCrewMembers();
		}

		public void OnEnemyIntruderEscapedAlive()
		{
			// A returning intruder restarts the cooldown, which delays the next intrusion roll.
			intrusionCooldownTimer = shipViewSettings.enemyIntrusionCooldownTime;
			foreach (var crew in crewMembers)
			{
				// Only one intruder is freed per call, and the crew is then reassigned.
				if (crew.isCurrentlyIntruding)
				{
					crew.isCurrentlyIntruding = false;
					dbg("Enemy intruder returned alive!");
					break;
				}
			}
			ReassignCrewMembers();
		}

		private int CountAliveNonintrudingCrewMembers()
		{
			int count = 0;
			foreach(var crew in crewMembers)
			{
				if(crew.isAlive && !crew.isCurrentlyIntruding)
				{
					count++;
				}
			}
			return count;
		}

		private CrewMemberState GetAvailableCrewMember()
		{
			foreach(var crew in crewMembers)
			{
				// Returns the first eligible member in list order, or null when none is free.
				if(!crew.isAssigned && crew.isAlive && !crew.isCurrentlyIntruding)
				{
					return crew;
				}
			}
			return null;
		}

		private int CalculateCrewMembersToSend()
		{
			// Alive crew not already intruding, minus the number the policy always keeps aboard.
			int result = CountAliveNonintrudingCrewMembers();
			int preferredAmount = 0;
			if (intrusionPolicy == IntrusionStrategy.Sometimes)
			{
				preferredAmount = UnityEngine.Random.Range(ShipViewSettings.Instance.enemyIntrudersSendMin, ShipViewSettings.Instance.enemyIntrudersSendMax);
				result -= ShipViewSettings.Instance.enemyIntrudersAlwaysKeepCrew;
			}
			else if (intrusionPolicy == IntrusionStrategy.AllIn)
			{
				preferredAmount = UnityEngine.Random.Range(ShipViewSettings.Instance.enemyIntrudersAllInSendMin, ShipViewSettings.Instance.enemyIntrudersAllInSendMax);
				result -= ShipViewSettings.Instance.enemyIntrudersAllInAlwaysKeepCrew;
			}
			// For example, 6 available, 2 kept and a preferred 3 give min(3, 4) = 3. Never leaves
			// preferredAmount at 0, and the result may be negative, which SendIntruders treats as
			// nothing to send.
			return Mathf.Min(preferredAmount, result);
		}

		private void SendIntruders()
		{
			int amountToSend = CalculateCrewMembersToSend();
			// No more than 3 intruders are sent at once.
			if (amountToSend > 3)
				amountToSend = 3;
			if(amountToSend > 0)
			{
				dbg("Send:" + amountToSend + " intruders");
				// This check comes before any crew are pulled, so a refusal leaves the crew and
				// the cooldown as they were.
				if(!crew.CanSpawnIntruders())
				{
					dbg("<color=red>Cannot send intruders! Intruders already onboard!</color>");
					return;
				}
				PullCrewMembersForIntrusionAndReassignCrew(amountToSend);
				string debug = "SPAWN " + amountToSend + " INTRUDER(S) OF TYPE ";
				Station enterStationRandomly = ship.GetRandomStationOfType(StationType.IntruderEnter);
				// Intruders enter in the room that holds a randomly chosen intruder-entry station.
				int room = ship.GetRoomContainingNode(enterStationRandomly.nodeNumber);
				intrusionCooldownTimer = shipViewSettings.enemyIntrusionCooldownTime;
				// These are two separate draws: 10% for type 8, then half of the remaining 90%,
				// 45% overall, for type 2, and 45% for type 4.
				if(Random.value < 0.1f)
				{
					crew.SpawnIntruder(amountToSend, room, 8, isGhostShip); // an assassin or two!
					debug += "assassins";
				}
				else if (Random.value < 0.5f)
				{
					crew.SpawnIntruder(amountToSend, room, 2, isGhostShip); // thieves
					debug += "thief";
				}
				else
				{
					crew.SpawnIntruder(amountToSend, room, 4, isGhostShip); // berserkers
					debug += "berserker";
				}
				dbg(debug);
			}
			else
			{
				dbg("<color=red>Not enough men to send!! :*</color>");
			}

		}

		public enum RoomType
		{
			FirepowerRoom,
			ManouverabilityRoom
		}
		/// <summary>
		/// SetupShip picks the cannon type from the running integer keys, not from
		/// probabilityToAppear.
		/// </summary>
		public struct CannonData
		{
			public string name;
			public float probabilityToAppear;
			public float reloadMultiplier;
		}

		private void dbg(string s)
		{
		}
	}
}
