/*
 * Holds one crew member's state on the ship: type flags, skills, health in the 0 to 1 range,
 * cargo, rooms and movement speed, plus the visual effects tied to them. SetInitialHealth creates
 * the regen effect that AddHealth shows and that Update's timer hides again. Passing out is a
 * timed state: PassOut registers the member with the room's wake-up station. Update ends the state
 * through OnWakeUp, either when the pass-out timer runs out or when a wake-up started by
 * StartToWakeUp completes. Move speed combines base speed, multiplier, walking skill and an
 * optional curve-driven slowdown.
 */
using System;
 using EvbeDex;
using UnityEngine;
 using UnityEngine.UI;

namespace shipview
{
    public class CrewMember : MonoBehaviour
    {       
        /// <summary>
        /// These are bit flags, so a type may combine them. typeIntruder is 2 | 4 | 8 = 14, and
        /// IsIntruder is true when any of those three bits is set, so a plain typeCrew (1) is not
        /// an intruder.
        /// </summary>
        public const int typeCrew= (1 << 0);
        public const int typeThief= (1 << 1);
        public const int typeBerserk= (1 << 2);
        public const int typeAssassin= (1 << 3);
        public const int typeIntruder = (typeThief | typeBerserk | typeAssassin);
       
        public int crewMemberId = -1;
        public string templateID;
        public string memberName;

        public int                      type = typeCrew;
        /// <summary>
        /// Any value above 0 makes IsSick true, which in turn makes LowHealth true for a member
        /// that is not undead, whatever its health.
        /// </summary>
        public int                      sickForNumNodes = 0;
        public float                    damageMultiplier = 1f;
        
        public float                    skillCannon = 1.0f;
        public float                    skillFire = 1.0f;
        public float                    skillFight = 1.0f;
        public float                    skillRepair = 1.0f;
        public float                    skillWalking = 1.0f;
        public bool isCaptain;
        public bool isUndead = false;
       
        private GameObject sickEffect;
        private GameObject passedOutEffect;
        private GameObject healthRegenEffect;

        /// <summary>
        /// Set to 1 in Awake. AddHealth keeps it within 0 to 1, but ApplyDamage does not clamp it,
        /// so it can drop below 0, which IsDead treats the same as 0.
        /// </summary>
        public float health { get; private set; }
        /// <summary>
        /// Seconds left before Update hides the health-regen effect; AddHealth resets it whenever
        /// it actually heals.
        /// </summary>
        private float timeLeftOfHealthEffect;
        private GameObject               waterBucket;

        public bool IsSick()
        {
            return sickForNumNodes > 0;
        }

        public bool IsPassedOut { get { return timeLeftPassedOut > 0; } }

        //Enemy in the same room
        public bool                     hasEnemyInRoom;

        public bool                     shouldManFightingStation;
        
        //This is set by the player. AI just need to sit back and wait.
        public bool                     shouldAttackPassingEnemy;
        
        public CrewMember               closestEnemy;
        public CrewMember chasingEnemy;
        /// <summary>
        /// Must be called before AddHealth heals or Update's effect timer runs, since both use the
        /// regen effect created here. The effect starts hidden and sits at this member's local
        /// origin.
        /// </summary>
        public void SetInitialHealth(float health){
            this.health = health;
            healthRegenEffect = UnityEngine.Object.Instantiate(ShipViewPrefabs.Instance.healthRegenOnCrew, transform, true);
            healthRegenEffect.transform.localPosition = Vector3.zero;
            healthRegenEffect.SetActive(false);
        }

        /// <summary>
        /// Returns the health actually gained after clamping to 0..1. For example, at 0.9, adding
        /// 0.3 gives 1.0 and returns 0.1; a negative amount returns 0 or less and shows no effect.
        /// </summary>
        public float AddHealth(float amount){
            float old = health;
            health = Mathf.Clamp01(health + amount);
            float added = health - old;
            if (added > 0) {
                healthRegenEffect.SetActive(true);
                timeLeftOfHealthEffect = ShipViewSettings.Instance.crewAddHealthVisualDuration;
            }
            return added;
        }

        /// <summary>
        /// Returns the scaled damage: for example, 0.4 at a multiplier of 1.5 deals 0.6.
        /// </summary>
        public float ApplyDamage(float amount){
            float dmg = amount * damageMultiplier;
            health -= dmg;
            return dmg;
        }

        public void RemoveAllHealth(){
            health=0;
        }

        public bool IsCarryingCargo{
            get{
                return cargoToken!=null && cargoToken.GetAmount() > 0;
            }
        }

        //Threshold for retreating, does not mean it cannot fight.
        public bool LowHealth{
            get{
                // A sick member at full health counts as low health; an undead member never does.
                return (health < 0.3f || IsSick()) && !isUndead;
            }
        }

        public bool VeryLowHealth{
            get{
                return health < 0.1f && !isUndead;
            }
        }
        
        
        public float                    skillPlayerManeuverabilityAdjust;
        public float                    skillEnemyManeuverabilityAdjust;

        public float                    deathCountdown;
        public bool                     isFleeing;
        public int                      killCount;
        public GameObject               speedBoostVisual;
        public bool                     fastBySpell;

        private float timeLeftPassedOut;
        public WakeUpPassedOutMemberStation wakeUpStation;
        /// <summary>
        /// Field initializers read ShipViewSettings.Instance when the component is constructed, so
        /// the settings instance must exist before any CrewMember is created.
        /// </summary>
        private float wakeUpWithHelpTime = ShipViewSettings.Instance.passedOutCrewMemberTimeItTakesToWakeUpAMember;
        /// <summary>
        /// Starts above wakeUpWithHelpTime, so IsWakingUp is false until StartToWakeUp resets this
        /// to 0. Update then adds elapsed time until it reaches wakeUpWithHelpTime.
        /// </summary>
        private float timeTryingToWakeUp = ShipViewSettings.Instance.passedOutCrewMemberTimeItTakesToWakeUpAMember + 1;
        public bool IsWakingUp { get { return timeTryingToWakeUp < wakeUpWithHelpTime;} }
        
        public bool IsIntruder { get { return (type & typeIntruder) != 0; } }
        
        //State of carried stuff
        public CargoToken               cargoToken;
        public float                    cargoStealTimer;

        public RoomType[] cargoPriority = new RoomType[]{
            RoomType.CargoAmmo,
            RoomType.CargoGold,
            RoomType.CargoFood
        };

        //Rooms state
        public int                      currentRoom;
        public int                      assignedRoom;

        //Configuration
        public float                    moveSpeedBase;
        public float                    moveSpeedMultiplier = 1.0f;
         
        // Temporary speed slowdown
        private bool                    hasSpeedSlowdown = false;
        private AnimationCurve          speedSlowdownCurve = null;
        private float                   speedSlowdownDuration = 0;
        private float                   speedSlowdownStartTime = 0;
        
        //Start run timer (used for start of combat)
        public float                    startRunTimer;

        //Visuals
        public VisualCrewMember         visual;
        public NavigationAgent          navigationAgent;

        public bool IsDead { get { return health <= 0; } }

        /// <summary>
        /// Replaces any running slowdown. The curve is sampled over normalized time 0 to 1 across
        /// durationSeconds, starting now.
        /// </summary>
        public void SetTemporarySlowdown(AnimationCurve curve, float durationSeconds) {
            hasSpeedSlowdown = true;
            speedSlowdownCurve = curve;
            speedSlowdownDuration = durationSeconds;
            speedSlowdownStartTime = Time.time;
        }
       
        /// <summary>
        /// Returns the curve value at the elapsed fraction. For example, with a start at 10 s and a
        /// 2 s duration, at 11 s it samples the curve at 0.5. Once the duration has passed, or when
        /// there is no curve, it clears the flag and returns 1.
        /// </summary>
        private float GetTemporarySlowdown()
        {
            float t = Time.time;
            if (t > speedSlowdownStartTime + speedSlowdownDuration || speedSlowdownCurve==null) {
                hasSpeedSlowdown = false;
                return 1.0f;
            }
            
            float normalizedTime = (t - speedSlowdownStartTime) / speedSlowdownDuration;
            float speedMult = speedSlowdownCurve.Evaluate(normalizedTime);
            return speedMult;
        }

        /// <summary>
        /// For example, base 2, multiplier 1.5, walking skill 1 and a slowdown of 0.5 give 1.5.
        /// </summary>
        public float GetMoveSpeed(){
            var speedSlowdownMult = hasSpeedSlowdown ? GetTemporarySlowdown() : 1;
            return moveSpeedBase * moveSpeedMultiplier * skillWalking * speedSlowdownMult;
        }

        //What the crewmember uses for working, could be left side, right side, etc.
        public Vector3                  workForward;

        //what the crewmember does while working
        public CrewAnimationState       workAnimation;

        private void Awake(){
            health = 1;
        }

        /// <summary>
        /// There are two ways out of the passed-out state: the pass-out timer running out, or an
        /// assisted wake-up whose time accumulates only while still passed out. Whichever finishes
        /// first calls OnWakeUp.
        /// </summary>
        private void Update(){
            if(IsPassedOut){
                timeLeftPassedOut -= Time.deltaTime;
                if (!IsPassedOut)
                {
                    OnWakeUp();
                } 
                else if (IsWakingUp)
                {
                    timeTryingToWakeUp += Time.deltaTime;
                    if (!IsWakingUp)
                    {
                        OnWakeUp();
                    }
                }
            }
            // Hides the regen effect once its display time runs out; this relies on
            // SetInitialHealth having created the effect.
            if (timeLeftOfHealthEffect > 0)
            {
                timeLeftOfHealthEffect -= Time.deltaTime;
                if (timeLeftOfHealthEffect <= 0)
                {
                    healthRegenEffect.SetActive(false);
                }
            }
        }
        
        
        /// <summary>
        /// Instantiates a new effect on every call, unlike SpawnPassedOutEffect, which reuses its
        /// single instance.
        /// </summary>
        public void CreateSicknessEffect()
        {
            sickEffect = Instantiate(ShipViewPrefabs.Instance.sickCrewMemberEffect, transform);
            sickEffect.SetActive(true);
        }


        public void SpawnPassedOutEffect()
        {
            if (passedOutEffect == null)
            {
                passedOutEffect = Instantiate(ShipViewPrefabs.Instance.crewMemberPassedOutEffect, transform);
            }

            passedOutEffect.SetActive(true);
        }


        public void FindSpeedEffect(){
            if(!IsIntruder){
                speedBoostVisual = EvbeDex.Find.ChildByName(this, "FXSpeedTrail");
                speedBoostVisual.SetActive(false);
            }
        }

        private void FindWaterBucket()
        {
            if (!IsIntruder){
                waterBucket = EvbeDex.Find.ChildByName(this, "Model/Root/Hips/Spine/RightShoulder/RightArm/RightForeArm/RightHand/Bucket");
                waterBucket.SetActive(false);
            }
        }
        /// <summary>
        /// Does nothing for intruders. For other members the bucket under the right hand is looked
        /// up on first use and then cached.
        /// </summary>
        public void SetWaterBucketActive(bool active)
        {
            if(IsIntruder){
                return;
            }

            if (waterBucket == null) {
                FindWaterBucket();
            }
            waterBucket.SetActive(active);

        }

        public override string ToString(){
            return memberName;
        }

        /// <summary>
        /// Does nothing if the member is already passed out or if the current room has no wake-up
        /// station, so a member can only pass out in such a room. Otherwise it stops navigation,
        /// removes the member from its crew assignment and starts the timer.
        /// </summary>
        public void PassOut()
        {
            if (IsPassedOut)
            {
                return;
            }
            wakeUpStation = Ship.Instance.GetWakeUpSationInRoom(currentRoom);
            if (wakeUpStation != null)
            {
                wakeUpStation.AddPassedOutMember(this);
                timeLeftPassedOut = ShipViewSettings.Instance.passedOutCrewMemberDuration;
                navigationAgent.Pause();
                Ship.Instance.crew.Unassign(this);
                visual.Animation = CrewAnimationState.PassedOutFall;
                SpawnPassedOutEffect();
                ShipViewTracking.Instance.OnCrewMemeberFainted();
            }
        }

        /// <summary>
        /// Starts the assisted wake-up only if one is not already running. Update finishes it after
        /// wakeUpWithHelpTime seconds unless the pass-out timer ends first.
        /// </summary>
        public void StartToWakeUp()
        {
            if (IsPassedOut && !IsWakingUp)
            {
                timeTryingToWakeUp = 0.0f;
            }
            else if (!IsPassedOut)
            {
                Debug.Log("StartToWakeUp called on a CrewMember that isn't passed out, " + memberName);
            }
        }

        /// <summary>
        /// Must only run after a successful PassOut, which sets wakeUpStation and creates the
        /// passed-out effect used here.
        /// </summary>
        public void OnWakeUp()
        {
            wakeUpStation.IWokeUp(this);
            wakeUpStation = null;
            timeLeftPassedOut = 0;
            navigationAgent.Resume(IsIntruder);
            visual.Animation = CrewAnimationState.PassedOutStandUp;
            passedOutEffect.SetActive(false);
        }

        /// <summary>
        /// Highlighted and Selected both turn on the hover visual and play a sound; only Selected
        /// also marks the member as selected.
        /// </summary>
        public void SetSelectionState(InteractiveObject.SelectionState s){
            switch(s){
                case InteractiveObject.SelectionState.Unselected:
                    visual.SetHoover(false);
                    visual.SetSelected(false);
                    break;
                case InteractiveObject.SelectionState.Highlighted:
                    ShipViewSounds.Instance.OnDudeHighlighted(visual.transform, crewMemberId);
                    visual.SetHoover(true);
                    visual.SetSelected(false);
                    break;
                case InteractiveObject.SelectionState.Selected:
                    ShipViewSounds.Instance.OnDudeSelected(transform, crewMemberId);
                    visual.SetHoover(true);
                    visual.SetSelected(true);
                    break;
                default:break;
            }
        }

        /// <summary>
        /// Undead members keep their material. For all others, every MeshRenderer under the Model
        /// child gets the gold or the normal skin.
        /// </summary>
        public void ChangeProtectiveSkin(bool isProtective)
        {
            if (isUndead){
                return;
            }
            Material nextMaterial;

            if (isProtective)
            {
                nextMaterial = ShipViewPrefabs.Instance.goldSkinOnCrew;
            }
            else
            {
                nextMaterial = ShipViewPrefabs.Instance.normalSkinOnCrew;
            }

            
            MeshRenderer[] renderers = EvbeDex.Find.ChildByName(this, "Model").GetComponentsInChildren<MeshRenderer>();
            for (var i=0; i<renderers.Length; i++){
                 renderers[i].material = nextMaterial;
                
            } 
        }
    }

    public class DebugInteraction : MonoBehaviour
    {
        
    }
}
