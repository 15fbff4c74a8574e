/*
 * Holds the tuning values and animation curves for ship combat, cannons, fires, crew and intruder
 * movement, the enemy ship's timing and the spells, as public fields that Unity serializes and
 * shows in the Inspector. The field initializers are only defaults, because values serialized with
 * the object replace them when Unity loads it. Other code reaches one shared object through the
 * static Instance property. MakeSingleton fills that property and DestroySingleton clears it, so
 * it reads null before the first MakeSingleton call and after a DestroySingleton call.
 */
using EvbeDex;
using UnityEngine;

namespace shipview
{
	public class ShipViewSettings : CreateSingleton
	{
		/// <summary>
		/// Static, so every caller sees the same reference; each MakeSingleton call overwrites it,
		/// and the last object to call it wins.
		/// </summary>
		static private ShipViewSettings instance;

		/// <summary>
		/// Header attributes only group fields in the Inspector and have no effect at runtime.
		/// </summary>
		[Header("Enemy Ship Manueverability")]
		public AnimationCurve rotationCurve;

	    public AnimationCurve translationCurve;

		public AnimationCurve mortarParticleCurve;

		public AnimationCurve mortarSpreadCurve;

		public AnimationCurve machineGunCannonballCurve;

		[Header("Cannonball")]

		public AnimationCurve cannonballCurve;
		/// <summary>
		/// Range limits only the Inspector slider; a value assigned from code or written into
		/// serialized data outside 0 to 1 is not clamped.
		/// </summary>
		[Range(0,1)] public float cannonballScaleFar;



		public AnimationCurve speedPenaltyOnHit;
	    public float intruderAssassinRunAwayWhenCaptainHealthBelow;
	    public bool intruderThievesFleeAsSoonAsTheyAreAttacked;


		
		[Header("Enemy ship movement")]
		public float enemyShipDistanceMin;
		public float enemyShipDistanceMax;
        public float enemyShipLaneBehind;
        public float enemyShipLaneAligned;
        public float enemyShipLaneAhead;
        /// <summary>
        /// Like the other Range fields, this bounds only Inspector editing to 0 to 1.
        /// </summary>
        [Range(0,1)]
        public float enemyManeuverabilityShipsWheelManned;
		public AnimationCurve spellSeaMonsterAppearMotion;

		public AnimationCurve spellSeaMonsterDiveMotion;

		public AnimationCurve spellSeaMonsterResurfaceMotion;

		public AnimationCurve spellSeaMonsterRamMotion;

		public AnimationCurve spellSeaMonsterReturnToBetweenTheShipsMotion;

		public AnimationCurve spellSeaMonsterDissapearMotion;

		public AnimationCurve spellSeaMonsterAttackMotion;

		[Header("Master Sliders")]
		public float tweakMaster_playerCannonDamage = 1;

        public float tweakMaster_enemyCannonDamage = 1;

        public float tweakMaster_intruderHealth = 1;

		[Header("Ship Combat Various") ]

		public float playerShipDamageFromEnemyCannons = 0.1f;

		public float playerCannonDamageSkillFactor = 0.3f;

		public float critRadiusFromCenterAim = 0.22f;

		public float critDistanceShotgun = 0.22f;

		/// <summary>
		/// The default holds four entries, so valid indices are 0 to 3. A reader must keep its
		/// index in that range or the array access throws IndexOutOfRangeException.
		/// </summary>
		public float[] multipleCannonsFireSimultaneouslyMultiplier = new float[] {1,2,2.5f,3};

		[Range(0,1)] public float riskOfRoomDisabledOnCannonballHit = 0.2f;
		
		public float roomBreaksDamage = 0.05f;

		public float passedOutCrewMemberChance = 0.2f;

		public float passedOutCrewMemberDuration = 30;


		public float passedOutCrewMemberTimeItTakesToWakeUpAMember = 3;

		public float scrapCannonballStaticDamage = 0.02f;

		public float scrapCannonballDynamicDamage = 0.02f;

		public float scrapCannonballScale = 0.5f;

		/// <summary>
		/// The Inspector slider for this angle stops at 90.
		/// </summary>
		[Range(0,90)] public float enemyShipTurnAngle = 30;

		public float maneuverabilityInterval = 8;

		[Header( "Fires" )]
		public float roomFireDamage = 0.35f;

		public float putOutFireSpeed = 0.15f;

		public float fireSpreadtime = 5;

		public float FireSpreadChange0To100 = 65;

		public float FireDamageToShipOverTime = 0.01f;

		public float FireDamageToShipOnlyIfShipHPIsAbove = 0.05f;

		public float FireDamageToShipTimeSeconds = 1.333f;





		[Header( "Cannons" )]
		[Range(0,90)] public float cannonArcAngle = 15;

		public float cannonAimSidesMaxAngle = 10;

		public int mortarNumberOfFireParticles = 10;

		public int mortarNumberOfPlayerRoomsAlwaysHit = 2;

		public float sailSlasherEffectValue = 0.2f;

		public float shotgunCanOnlyHitWithinWorldSpaceDistance = 130;

		public int shotgunDegreesFromCenterThatCountAsHit = 45;

		public int shotgunNumberOfExplosionsOnCriticalHit = 10;

		public float shotgunHitDelayTime = 1;

        [Range(0, 1)] public float cannonballScaleNear = 1f;

        [Range(0, 1)] public float cannonballCurveMult = 0.12f;

        [Range(0.1f, 5f)] public float cannonballVelocityMult = 1.5f;

        [Range(0, 3)] public float cannonballVelocityBasedOnDistanceMult = 0.2f;

        [Range(0,3)] public float shootRandomDelayMult = 1;

        /// <summary>
        /// Each slider is clamped on its own to 0 to 10. Nothing here keeps the minimum at or below
        /// the maximum, so the Inspector can set min 8 and max 3.
        /// </summary>
        [Range(0,10)] public float cannonballMissDistanceMin = 2.5f;
        [Range(0,10)] public float cannonballMissDistanceMax = 7.5f;

		public float baitChanceToProlongSeaMonsterStay = 0.5f;


		public float baitSeaMonsterExtraStaySeconds = 5;

		public float baitChanceToPutSeaMonsterInFrenzyMode = 0.3f;

		public float baitFrenzyDiceRollTimerLoweredBy = 2;

		public int baitSeaMonsterAcceptsMax = 2;

		public float machineGunWindUpTime = 2;

		public int machineGunNumOfCannonballs = 4;

		public float machineGunTimeBetweenShots = 0.2f;

		public float machineGunMaxOffsetFromAim = 0.5f;

		[Header("Man to man combat" )]
		public float playerAttackIntruderDamage = 0.2f;

		public float intruderAttackPlayerDamage = 0.1f;

		public float speedPenaltyDuration = 1;

		[Header("Movement")]
		public float timeUntilStartRunning = 0.25f;

		public float slowWalkMultiplier = 0.9f;

		public float AnimationPlaybackSpeedAdditionForRunning = 1.5f;

		[Header( "Intruders" )]
		public float berserkerChangeTargetInterval = 15;

		public float intruderDudeSlowdownWalkSpeed = 1.98f;

		public float intruderDudeWalkSpeed = 2.2f;

		public float intruderDudeWalkSpeedWithCrate = 1.1f;

		public float intruderDudeRunSpeed = 3.2f;

		public float intruderDudeTurnSpeed = 0.3f;

		public float intruderDudeSlowDownSpeed = 0.02f;

		public float intruderDudeAccelerateSpeed = 0.02f;

		public float intruderDamageOnRoom = 0.01f;


		public float intruderCargoSpeedFactor = 0.6f;

		[Header( "Intruder behaviour" )]
		public float intrudersInitialHealthMin = 0.7f;

		public float intrudersInitialHealthMax = 1.1f;

		public float intrudersRunAwayWhenHealthBelow = 0.4f;

		public float intruderBerserkerTeamRunAwayWhenKillCountAbove = 2;

		public float intruderBerserkerSoloRunAwayWhenKillCountAbove = 1;

		public float intruderThiefRunAwayWhenStolenMoreThan = 10;

		[Header( "CrewMembers" )]
		public float dudeSlowdownWalkSpeed = 1.98f;

		public float dudeWalkSpeed = 2.2f;

		public float dudeWalkSpeedWithCrate = 1.1f;

		public float dudeRunSpeed = 3.2f;

		public float dudeTurnSpeed = 0.3f;

		public float dudeSlowDownSpeed = 0.02f;
		public float dudeAccelerateSpeed = 0.02f;

		public float dudeFireDamage = 0.02f;

		public float enemyCannonMinDamageToDude = 0.05f;

		public float enemyCannonMaxDamageToDude = 0.2f;

		public float sickMultiplier = 0.5f;

		public float crewAddHealthVisualDuration = 1;

		[Header( "Enemy Ship Brain Timing and Behaviour" )]
		public float  AILogicLoopFrequencySeconds = 1;

		public float enemyFirstintrusionMinimumTime = 10;

		public float enemyIntrusionCooldownTime = 10;

		/// <summary>
		/// The pairs of minimum and maximum intruder counts are independent fields, so their order
		/// (1 ≤ 2, and 2 ≤ 3 for the all-in pair) holds only while they are left at their defaults.
		/// </summary>
		public int enemyIntrudersSendMin = 1;

		public int enemyIntrudersSendMax = 2;

		public int enemyIntrudersAlwaysKeepCrew = 3;

		public int enemyIntrudersAllInSendMin = 2;

		public int enemyIntrudersAllInSendMax = 3;

		public int enemyIntrudersAllInAlwaysKeepCrew = 2;

		[Range(0,1)]
		public float playerManeuverability = 0.5f;

		[Range(0,1)]
		public float enemyManeuverability = 0.5f;

		[Range(0,1)]
		public float playerManeuverabilityShipsWheelManned = 1;

		[Header("Passive Health Spell")]
		public float[] spellCrewHealthRegenerateInterval = { 2f, 1.9f, 1.8f };

		public float[] spellCrewHealthRegenerateAmount = { 0.05f, 0.07f, 0.08f, 0.085f, 0.09f };


		[Header("Passive Speed Spell")]
		public float[] spellCrewMovementSpeed = {1.5f, 1.7f, 1.8f };

		[Header("Passive Defence Spell")]
		public float[] spellCrewDamageMultiplier = {0.8f, 0.7f, 0.65f };

		[Header("Active Shield Spell")]
		public float spellPlayerShipShieldTimeAlive = 20;
		public int spellPlayerShipShieldAmountOfHits = 5;
		public float spellPlayerShipShieldCooldown = 2;
		public float spellPlayerShipShieldChargeTime = 1;

		[Header("Active Sleep Spell")]
		public float spellEnemyShipIncapacitatedDuration = 20;
		public float spellEnemyShipIncapacitatedCooldown = 2;
		public float spellEnemyShipIncapacitatedChargeTime = 1;

		[Header("Active Chicken Spell")]
		public float spellIntrudersIncapacitatedChickenScale = 1;
		public float spellIntrudersIncapacitatedChickenRotationDegrees = 180;
		public float spellIntrudersIncapacitatedCooldown = 2;
		public float spellIntrudersIncapacitatedChargeTime = 1;

		[Header("Active Harpoon Spell")]
		public float spellPullEnemyCloseDuration = 5;
		public float spellPullEnemyCloseDelay = 2;
		public float spellPullEnemyClosePullTime = 1;
		public float spellPullEnemyCloseCooldown = 2;
		public float spellPullEnemyCloseChargeTime = 1;

		[Header("Active Gas Spell")]
		public float spellGasCloudCooldown = 2;
		public float spellGasCloudChargeTime = 1;
		public float spellGasCloudGasDuration = 20;
		public float spellGasCloudExplosionDuration = 5;
		public float spellGasCloudExplosionDamage = 0.3f;

		[Header("Active Kraken Spell")]
		public float spellSeaMonsterHitDamage = 0.1f;
		public float spellSeaMonsterCooldown = 2;
		public float spellSeaMonsterChargeTime = 1;
		public float spellSeaMonsterDuration = 20;
		public float spellSeaMonsterAppearTime = 3;
		public float spellSeaMonsterDisappearTime = 3;
		public float spellSeaMonsterTimeBetweenActions = 7;
		public float spellSeaMonsterTimeToDive = 5;
		public float spellSeaMonsterDelayAfterDive = 3;
		public float spellSeaMonsterTimeToResurface = 3;
		public float spellSeaMonsterComeBackTime = 8;
		/// <summary>
		/// The three defaults ascend (33, 67, 100), and the last equals the top of the 1 to 100
		/// range that the names describe. Editing them out of order changes that ordering.
		/// </summary>
		public int spellSeaMonsterValueBetween1n100forIdle = 33;
		public int spellSeaMonsterValueBetween1n100forRoar = 67;
		public int spellSeaMonsterValueBetween1n100forAttack = 100;
		/// <summary>
		/// Max (3) is above min (2) only by default; nothing here checks it.
		/// </summary>
		public int spellSeaMonsterMaxHits = 3;
		public int spellSeaMonsterMinHits = 2;
		public float spellSeaMonsterSpawnXValue = -8.8f;
		public float spellSeaMonsterSpawnHeight = -1;
		public float spellSeaMonsterStartRamAtDistanceFromEnemyShip = 5;


		[Header("Active Summon Crew Member Spell")]
		public float spellSummonCrewMemberCooldown = 60;
		public float spellSummonCrewMemberChargeTime = 1;
		public float spellSummonCrewMemberDuration = 60;

		[Header("Passive Monster Mash Spell")]
		public float spellMonsterMashSeaMonsterDamageMultiplier = 0.2f;

		[Header("Active Rain Saver Spell")]
		public float spellRainSaverCooldown = 2;
		public float spellRainSaverChargeTime = 1;
		public float spellRainSaverDuration = 20;
		/// <summary>
		/// Three entries, indices 0 to 2.
		/// </summary>
		public float[] spellRainSaverFireIntensityDecreasePerSecond = { 0.1f, 0.2f, 0.3f };

		/// <summary>
		/// The constructor does nothing, so every value comes from the field initializers or from
		/// serialized data.
		/// </summary>
		public ShipViewSettings()
		{
		}

		/// <summary>
		/// Returns the stored static reference as is. Callers get null until an object has run
		/// MakeSingleton, and again after DestroySingleton.
		/// </summary>
		public static ShipViewSettings Instance
		{
			get{
				return instance;
			}
		}

		/// <summary>
		/// Overrides the base class hook and stores this object as the shared instance, replacing
		/// any earlier one.
		/// </summary>
		public override void MakeSingleton()
		{
			instance = this;
		}

		/// <summary>
		/// Clears the shared reference regardless of which object is currently stored in it.
		/// </summary>
		public override void DestroySingleton()
		{
			instance = null;
		}
	};
}
