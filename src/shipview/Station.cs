/*
 * Defines the ship's work stations and their per-type behaviour. Each Station subclass filters
 * members through MemberCanWorkAtStation, and while a member works its Work call sets that
 * member's animation and facing and applies any effect, such as repair, healing, firing, fighting
 * or stealing. CommonCargoTracker is a singleton that tracks ammo and food borrowed against the
 * session inventory. CargoHold borrows or steals through it, and CannonStation loads ammo from
 * cargo holds. SummonedCrewMember counts down a summoned member's lifetime and reports its release
 * to the summoning spell.
 */
using System.Collections.Generic;
using EvbeDex;
using shipview;
using UnityEngine;
namespace shipview
{
	public class Station
	{
		public enum LifecycleState
		{
			Uninitialized,
			Initialized,
			Removed,
		}

		/// <summary>
		/// Used by the subclasses to find the room containing this station through the ship's
		/// GetRoomContainingNode.
		/// </summary>
		public StationType type;
		public int nodeNumber;
		public bool autoTurnToMiddleWhenWorking;

		public bool IsDestroyed
		{
			get { return isDestroyed; }
		}

		// set to true if this station is away from the middle of the ship, and 
		// we want the crew member to turn to the middle of the ship before doing his work animation.
		// e.g. cannons.

		private bool isDestroyed;
		public Station.LifecycleState lifeCycleState;

		public virtual void Init()
		{
		}

		public virtual bool MemberCanWorkAtStation(CrewMember member)
		{
			return true;
		}

		public virtual void WorkStart(CrewMember member)
		{
		}

		public virtual void WorkStop(CrewMember member)
		{
		}

		public virtual void Work(CrewMember member)
		{
		}

		/// <summary>
		/// Stores the flag first, then runs the subclass hook. Cannon and voodoo stations forward
		/// the flag to their visuals.
		/// </summary>
		public void SetAsDestroyed(bool isDestroyed)
		{
			this.isDestroyed = isDestroyed;
			SetStationDestroyed(isDestroyed);
		}

		protected virtual void SetStationDestroyed(bool isDestroyed)
		{
		}

		public override string ToString()
		{
			return "Station@" + nodeNumber + "_" + type.ToString();
		}

		public bool ShouldStayWhenChangingRoom()
		{
			// Any type not listed, like those in the false group, returns false.
			switch (type) {
				case  StationType.Idle:
				case StationType.Fire:
				case StationType.Repair:
				case StationType.Fight:
				case StationType.WakeUpStunnedMember:
					return true;
				case StationType.ShipsWheel:
				case StationType.VoodooStation:
				case StationType.Cannon:
				case StationType.Medbay:
				case StationType.CaptainsCabin:
				case StationType.CargoHold:
				case StationType.IntruderExit:
				case StationType.IntruderEnter:
					return false;
					
			}
			return false;


		}
	}

	public class IdleStation : Station
	{
		public override bool MemberCanWorkAtStation(CrewMember member)
		{
			// Only crew, not intruders, idle here, and only while the room holding this node is
			// destroyed.
			return (!member.IsIntruder
				&& SingleInstanceBehavior<Ship>.Instance.rooms[SingleInstanceBehavior<Ship>.Instance.GetRoomContainingNode(nodeNumber)].isDestroyed);
		}

		public override void Work(CrewMember member)
		{
			// face towards the center of the combat screen / ship.
			member.workForward = -Vector3.forward;
			member.workAnimation = CrewAnimationState.Idle;

		}
	}
	

	public class RepairStation : Station
	{
		public override bool MemberCanWorkAtStation(CrewMember member)
		{
			return !member.IsIntruder;
		}

		public override void Work(CrewMember member)
		{

			member.workAnimation = CrewAnimationState.Repair;
			int room = SingleInstanceBehavior<Ship>.Instance.GetRoomContainingNode(nodeNumber);
			// Repair per frame is 0.1 × skill × frame time. A skill of 2 therefore repairs 0.2 per
			// second of play.
			SingleInstanceBehavior<Ship>.Instance.RepairRoom(room, 0.1f * member.skillRepair * Time.deltaTime);
		}
	}

	public class CannonStation : Station
	{

		public Ship ship;
		public GameObject visualStation;

		VisualCannon visualCannon;

		public int indexInRoom;


		private Vector3[] workForwards;

		public override void Init()
		{
			// toward each cannon.
			workForwards = new Vector3[]{
				Vector3.left,
				Vector3.forward,
				Vector3.right,
			};
			// visualStation must be assigned before Init. Work, WorkStart, WorkStop and
			// SetStationDestroyed all rely on visualCannon set here.
			visualCannon = visualStation.GetComponent<VisualCannon>();
			visualCannon.Init();

		}

		public VisualCannon GetVisualCannon()
		{
			return visualCannon;
		}

		public override bool MemberCanWorkAtStation(CrewMember member)
		{
			return (!member.IsIntruder);
		}

		public override void Work(CrewMember member)
		{
			if (!ShipViewMode.IsInBattle()) {
				member.workAnimation = CrewAnimationState.Idle;
				return;
			}

			if (visualCannon.NeedsAmmo()) {
				bool gotAmmoFromStorage = false;

				// Bait cannons are loaded from food holds and all other cannons from ammo holds.
				bool needsFood = (visualCannon.cannonSettings.GetCannonType() == "Bait");


				List<Station> cargoHolds = ship.GetStationsOfType(StationType.CargoHold);
				for (int i = 0; i < cargoHolds.Count; i++) {

					// Does cargo hold have the type I'm looking for?
					CargoHold ci = (CargoHold) cargoHolds[i];
					if ((!needsFood && ci.cargoType == Inventory.CargoType.Ammo)
						|| (needsFood && ci.cargoType == Inventory.CargoType.Food)) {

						// Does it have any?
						if (ci.Amount > 0) {
							// Takes one unit from the first matching hold that reports any left.
							// This borrows the unit rather than removing it from inventory.
							visualCannon.SetAmmoToken(ci.GetCargo(1));
							gotAmmoFromStorage = true;
							break;
						}
					}
				}

				if (!gotAmmoFromStorage) {
					visualCannon.UseScrapAmmo();
				}
			}

			// Checked again because loading above may have satisfied the cannon. A cannon still
			// waiting makes the member face -forward instead of its cannon.
			bool waitingForAmmo = visualCannon.NeedsAmmo();
			member.workForward = waitingForAmmo ? -Vector3.forward : workForwards[indexInRoom];

			CrewAnimationState animation = CrewAnimationState.PullRopeHorizontal;
			if (waitingForAmmo) {
				animation = CrewAnimationState.WaitingForAmmo;
			} else if (visualCannon.IsFullyLoaded()) {
				animation = CrewAnimationState.Idle;
			}
			
			// Cranking a winding-up machine gun overrides every other animation chosen above.
			if (visualCannon.IsWindingUpMachineGun()) {
				animation = CrewAnimationState.Crank;
			}
			member.workAnimation = animation;
			visualCannon.Work(member);
		}

		protected override void SetStationDestroyed(bool isDestroyed)
		{
			visualCannon.SetAsDestroyed(isDestroyed);
		}

		public override void WorkStart(CrewMember member)
		{
			visualCannon.WorkStart();
		}

		public override void WorkStop(CrewMember member)
		{
			visualCannon.WorkStop();
		}
	}

	public class MedbayStation : Station
	{
		public override bool MemberCanWorkAtStation(CrewMember member)
		{
			// Undead members and members already at full health are never sent here.
			return (member.health < 1.0f && !member.IsIntruder && !member.isUndead);
		}

		public override void Work(CrewMember member)
		{
			member.workAnimation = CrewAnimationState.Heal;
			// Passes 0.1 health per second of play to AddHealth while the member works.
			member.AddHealth(0.1f * Time.deltaTime);
		}
	}

	public class CaptainsCabin : Station
	{
		public override bool MemberCanWorkAtStation(CrewMember member)
		{
			return (member.isCaptain);
		}

		public override void Work(CrewMember member)
		{
			member.workAnimation = CrewAnimationState.Win;
		}
	}


	public class FireStation : Station
	{
		public VisualFire fire;

		public override bool MemberCanWorkAtStation(CrewMember member)
		{
			// The station only accepts crew while its fire burns.
			return (fire.IsBurning && !member.IsIntruder);
		}

		public override void Work(CrewMember member)
		{
			fire.Work(member);
			member.workAnimation = CrewAnimationState.PutOutFire;
			member.SetWaterBucketActive(true);
		}

		/// <summary>
		/// Lets a spell coordinator fight the fire without a crew member or animation.
		/// </summary>
		public void Work(SpellExtinguishFireCoordinator spellCoordinator)
		{
			fire.Work(spellCoordinator);
		}
	}

	public class CommonCargoTracker : EvbeDex.SingletonBehavior<CommonCargoTracker>
	{
		/// <summary>
		/// Units currently borrowed by cargo tokens. They still count in the session inventory but
		/// are not available.
		/// </summary>
		private int occupiedAmmo = 0;
		private int occupiedFood = 0;

		private GameDataSession session;

		/// <summary>
		/// The session is cached in Start, so availability queries depend on Start having run.
		/// </summary>
		private void Start()
		{
			session = GameData.session;
		}

		public int GetNumOfAvailableCargoOfType(Inventory.CargoType type) 
		{
			if (type != Inventory.CargoType.Ammo &&
				type != Inventory.CargoType.Food) {
				return 0; // type is not supported, no ammount left.
			}
			int occupied = (type == Inventory.CargoType.Ammo ? occupiedAmmo : occupiedFood);
			// For example, 10 ammo in inventory with 3 borrowed leaves 7 available.
			return session.GetInventoryAmount((Inventory.InventoryType)type) - occupied;
		}

		public void TakeCargoAndStopTrackingIt(CargoToken token, int delta, Inventory.CargoType type)
		{
			if (token == null) {
				token = new CargoToken(type, 0);
			}
			// A request larger than the available amount changes nothing.
			if (GetNumOfAvailableCargoOfType(type) - delta >= 0) {
				token.IncreaseAmount(delta, true);
				GameData.session.ChangeInventoryAmount((Inventory.InventoryType)type, -delta);
			}
		}

		public void AddCargo(int delta, Inventory.CargoType type)
		{
			GameData.session.ChangeInventoryAmount((Inventory.InventoryType)type, delta);
		}

		/// <summary>
		/// Reserves cargo without removing it from inventory. ReturnCargo later releases the
		/// reservation, and ConsumeBorrowedCargo releases it and deducts it from inventory.
		/// </summary>
		public void BorrowCargo(CargoToken token, int delta, Inventory.CargoType type) 
		{
			if (token == null) {
				token = new CargoToken(type, 0);
			}
			if(GetNumOfAvailableCargoOfType(type) - delta >= 0) {
				if (type == Inventory.CargoType.Ammo) {
					occupiedAmmo += delta;
				} else {
					occupiedFood += delta;
				}
				token.IncreaseAmount(delta);
			}
		}

		public void ReturnCargo(int amount,  Inventory.CargoType type)
		{			
			// Every type other than ammo is booked against the food count here and in
			// ConsumeBorrowedCargo.
			if (type == Inventory.CargoType.Ammo) {
				occupiedAmmo -= amount;
			} else {
				occupiedFood -= amount;
			}
		}

		public void ConsumeBorrowedCargo(int amount, Inventory.CargoType type)
		{
			if (type == Inventory.CargoType.Ammo) {
				occupiedAmmo -= amount;
			} else {
				occupiedFood -= amount;
			}
			GameData.session.ChangeInventoryAmount((Inventory.InventoryType)type, -amount);
		}

	}

	public class CargoHold : Station
	{
		public GameObject visualStation;
		public Inventory.CargoType cargoType;

		private CommonCargoTracker cargoTracker;
		private VisualCargoDisplay cargoDisplay;

		/// <summary>
		/// The tracker is shared and keyed only by type, so every hold of the same cargo type
		/// reports the same amount.
		/// </summary>
		public int Amount => cargoTracker.GetNumOfAvailableCargoOfType(cargoType);
	

		public override void Init()
		{
			cargoDisplay = EvbeDex.Find.ComponentOnGameObject<VisualCargoDisplay>(this, visualStation);
			cargoDisplay.SetCargoType(cargoType);

			cargoTracker = SingletonBehavior<CommonCargoTracker>.Instance;
		}

		public override bool MemberCanWorkAtStation(CrewMember member)
		{
			// Only intruders work here, and their work is stealing.
			return member.IsIntruder;
		}

		// Borrow it from the verb "to borrow" from the ship
		public CargoToken GetCargo(int delta, CargoToken existingToken = null)
		{
			var newToken = (existingToken==null? new CargoToken(this.cargoType,0): existingToken);
			this.cargoTracker.BorrowCargo(newToken, delta, this.cargoType);
			return newToken;
		}

		// Steal the cargo from the ship
		public CargoToken StealCargo(int delta, CargoToken existingToken = null)
		{
			var newToken = (existingToken==null? new CargoToken(this.cargoType,0): existingToken);
			this.cargoTracker.TakeCargoAndStopTrackingIt(newToken, delta, this.cargoType);
			return newToken;
		}

		public override void Work(CrewMember member)
		{
			if (Amount > 0) {
				member.workAnimation = CrewAnimationState.Steal;
				
				// While the hold has stock, the timer runs each frame, and one unit is stolen each
				// time it runs out. After each theft it is reset to 3–4 seconds, and stolen units
				// accumulate in the member's own token.
				member.cargoStealTimer -= Time.deltaTime;
				if (member.cargoStealTimer <= 0) {
					// To be sure we don't steal to fast and that we
					// have a small degree of randomness
					member.cargoStealTimer = 3 + Random.value;
					
					// Steal it from the ship
					member.cargoToken = StealCargo(1, member.cargoToken);
				}
				
			} else {
				member.workAnimation = CrewAnimationState.Idle;
			}
		}
	}

	public class FightStation : Station
	{
		public bool isPlayerFightStation;
		public Ship ship;

		private FightStation[] otherStations;
		private float lastWorked;
		private CrewMember lastMember;

		private float checkEnemiesCountdown;
		private CrewMember targetMember;

		/// <summary>
		/// A station counts as occupied for 0.4 seconds after its last Work call. Because Work is
		/// called while a member works, this stays true continuously during work.
		/// </summary>
		public bool StationHasMember
		{
			get { return Time.time < lastWorked + 0.4f; }
		}

		private CrewMember WorkingMember
		{
			get { return (StationHasMember ? lastMember : null); }
		}

		public override void Init()
		{
			// Collects the opposing side's fight stations in the same room, into an array with
			// three slots.
			int roomNr = ship.GetRoomContainingNode(nodeNumber);
			List<Station> roomStations = ship.rooms[roomNr].stations;
			otherStations = new FightStation[3];
			int otherStationIndex = 0;
			for (int i = 0, n = roomStations.Count; i < n; i++) {
				if (roomStations[i].type == StationType.Fight) {
					FightStation fightStation = (FightStation) roomStations[i];
					if (fightStation.isPlayerFightStation != isPlayerFightStation)
						otherStations[otherStationIndex++] = fightStation;
				}
			}

		}

		public override bool MemberCanWorkAtStation(CrewMember member)
		{
			// Player stations take members whose type is 1. Intruder stations take intruders who
			// are not fleeing.
			return (member.type == 1 && isPlayerFightStation)
					|| (member.IsIntruder && !isPlayerFightStation && !member.isFleeing);
		}

		public override void Work(CrewMember member)
		{
			lastWorked = Time.time;
			lastMember = member;

			checkEnemiesCountdown -= Time.deltaTime;
			if (checkEnemiesCountdown <= 0) {
				// Targets are re-evaluated only every 0.5–0.6 seconds, and damage is applied only
				// on these ticks as well.
				checkEnemiesCountdown = Random.value * 0.1f + 0.5f;
				Vector3 targetDir = Vector3.forward;
				FightStation targetStation = null;
				float closestDist = 1e9f;

				// Loop through the otherStations to find the closest enemy
				for (int i = 0; i < otherStations.Length; i++) {
					if (otherStations[i].StationHasMember) {
						Vector3 diff = ship.graph.GetNode(otherStations[i].nodeNumber).position
							- ship.graph.GetNode(nodeNumber).position;
						float distSqr = diff.sqrMagnitude;
						if (distSqr < closestDist) {
							closestDist = distSqr;
							targetStation = otherStations[i];
							targetDir = diff.normalized;
						}
					}
				}

				if (targetStation != null) {
					member.workForward = targetDir;
					member.workAnimation = CrewAnimationState.Swashbuckling1;
					// This is a per-station flag. It stops the turn toward the middle while
					// fighting and is restored when no enemy is found.
					autoTurnToMiddleWhenWorking = false;

					// Found a member to attack, do damage to them
					CrewMember targetMember = targetStation.WorkingMember != null ? targetStation.WorkingMember : null;
					// Damage lands only when the member's visual reported a damage frame since the
					// last read, and the read clears that report.
					if (targetMember != null && !targetMember.IsDead && member.visual.ReadAndClearApplyDamageFrameOccured()) {
						ShipViewSettings settings = ShipViewSettings.Instance;
						float damage = (member.type == 1)
							? settings.playerAttackIntruderDamage
							: settings.intruderAttackPlayerDamage;
						// For example, a base damage of 10 and a skill of 1.5 deal 15.
						damage *= member.skillFight;
						targetMember.ApplyDamage(damage);

						// Apply slow-down to the player/intruder that got hit
						targetMember.SetTemporarySlowdown(settings.speedPenaltyOnHit, settings.speedPenaltyDuration);

						if (member.IsIntruder) {
							SingleInstanceBehavior<ShipViewSounds>.Instance.OnIntruderFightDude(member.visual.transform);
						} else {
							SingleInstanceBehavior<ShipViewSounds>.Instance.OnDudeAttackIntruder(member.visual.transform, member.crewMemberId);
						}

						// Player got a kill
						if (targetMember.IsDead) {
							member.killCount++;
						}
					}
				} else {
					member.workAnimation = CrewAnimationState.Idle;
					autoTurnToMiddleWhenWorking = true;
				}
			}
		}
	}

	public class IntruderEnterStation : Station
	{
		public override bool MemberCanWorkAtStation(CrewMember member)
		{
			// No member can work at an intruder entry station.
			return false;
		}
	}

	public class IntruderFleeStation : Station
	{
		public Crew crew;

		public override bool MemberCanWorkAtStation(CrewMember member)
		{
			return member.isFleeing;
		}

		public override void Work(CrewMember member)
		{
			member.workAnimation = CrewAnimationState.Idle;
			crew.MarkForRemoval(member);
			SingleInstanceBehavior<ShipViewTracking>.Instance.OnIntruderEscaped();
			SingleInstanceBehavior<EnemyShip>.Instance.shipSimulationAI.OnEnemyIntruderEscapedAlive();
			// The fleeing intruder is only marked for removal, so it is still counted here.
			if (crew.GetNumberOfIntrudersOnBoard() == 1) {
				// the only intruder left on the ship left, same as saying that we escaped!
				SingleInstanceBehavior<ShipViewSounds>.Instance.OnAllIntrudersLeftOurShip();

			}
		}
	}

	public class VoodooStation : Station
	{
		private VisualVoodoo visualVoodoo;

		public GameObject visualStation;
		public GameObject uiStation;

		/// <summary>
		/// SpellSummonCrewMember reads this field through the voodoo visual to choose the room for
		/// a summoned member.
		/// </summary>
		public int inRoomNumber = -1;

		public override void Init()
		{
			visualVoodoo = visualStation.GetComponent<VisualVoodoo>();
            // The visual gets its back-reference before its own Init runs.
            visualVoodoo.station = this;
			visualVoodoo.Init();
		}

		public override bool MemberCanWorkAtStation(CrewMember member)
		{
			return false;
		}

		protected override void SetStationDestroyed(bool isDestroyed)
		{
			visualVoodoo.SetAsDestroyed(isDestroyed);
		}
		public VisualVoodoo GetVisualVoodoo() {
			return visualVoodoo;
		}
	}


	public class ShipsWheelStation : Station
	{
		public VisualShipsWheel visualWheel;
		public override bool MemberCanWorkAtStation(CrewMember member)
		{
			return (!member.IsIntruder);
		}

		public override void WorkStart(CrewMember member)
		{
			visualWheel.WorkStart(member);
			
			// Tracking is notified on every work start, not once per battle.
			SingleInstanceBehavior<ShipViewTracking>.Instance.OnStartUsingShipsWheel();
		}

		public override void WorkStop(CrewMember member)
		{
			visualWheel.WorkStop(member);
		}

		public override void Work(CrewMember member)
		{
			member.workAnimation = CrewAnimationState.SteerIdle;
		}
	}
	public class WakeUpPassedOutMemberStation : Station
	{
		private List<CrewMember> passedOutMembers = new List<CrewMember>();
		public override bool MemberCanWorkAtStation(CrewMember member)
		{
			// The station is available only while at least one passed-out member is registered.
			return (!member.IsIntruder && passedOutMembers.Count > 0);
		}

		public override void Work(CrewMember member)
		{
			// Every registered member is nudged each frame of work. Members leave the list through
			// IWokeUp.
			for (int i = 0; i < passedOutMembers.Count; i++) {
				passedOutMembers[i].StartToWakeUp();
			}
			member.workAnimation = CrewAnimationState.PassedOutRevive;
		}
		public override void WorkStop(CrewMember member)
		{
			member.workAnimation = CrewAnimationState.Idle;
		}

		public void AddPassedOutMember(CrewMember member) 
		{
			passedOutMembers.Add(member);
		}

		public void IWokeUp(CrewMember member) 
		{
			passedOutMembers.Remove(member);
		}
	}
}
	
	



/// <summary>
/// Gives a summoned crew member a limited lifetime and links it back to the spell that created it.
/// Init must run before OnSummon and Release.
/// </summary>
public class SummonedCrewMember : MonoBehaviour {

	private shipview.CrewMember crewMember;

	private SpellSummonCrewMember owner;
	public void Init(SpellSummonCrewMember spell)
	{
		owner = spell;
		crewMember = EvbeDex.Find.ComponentOnGameObject<shipview.CrewMember>(this);
	}
	
    private float timeLeftToLive;

    public void OnSummon()
    {
	    // The lifetime starts when OnSummon is called. Until then it is zero and Update does
	    // nothing.
	    timeLeftToLive = shipview.ShipViewSettings.Instance.spellSummonCrewMemberDuration;
    }

    public void Release()
    {
	    // The spell deactivates itself once its last summoned member is released.
	    owner.OnMemberRelease(this);
    }

    void Update()
    {
	    if (timeLeftToLive > 0) {
		    timeLeftToLive -= Time.deltaTime;
		    // Health is removed once, on the frame the timer drops below zero. After that the
		    // outer check stops the countdown.
		    if (timeLeftToLive < 0) {
			    crewMember.RemoveAllHealth();
		    }
	    }
    }
    
}
