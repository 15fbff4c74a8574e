/*
 * Tracks the enemy ship's health and fire state and drives its side of the battle. Awake defers
 * wiring to OnSceneReady, which finds the player ship, the simulation AI and the visual ship
 * parts, creates and initializes the cannons, and fills HP from the AI's maximum. While the ship
 * is alive and awake and the tutorial has been played, Update advances the cannons each frame and
 * runs the AI on a fixed interval. Every frame it refreshes the health bar and counts down timed
 * fire. SinkShip animates the sinking, then either destroys the ship or, before the tutorial is
 * played, restores and hides it.
 */
using System;
using EvbeDex;
using shipview;
using UnityEngine;

namespace shipview
{
    public class EnemyShip : SingleInstanceBehavior<EnemyShip>

    {
        public EnemyCannons cannons;

        private Transform visualEnemyShip;
        private Transform seaMonsterRamPoint;
        private ProgressMeter healthBar;
        private Ship playerShip;
        public EnemyShipSimulationAI shipSimulationAI;

        private float HP = 1;

        public bool isSleeping;
        private bool needToExtinguishFire;
        private float fireDuration;

        private float timeToNextSimulation;
        public bool hasGas;

        private bool isOnFire=false;
        public bool IsOnFire
        {
            get { return isOnFire; }
            private set { isOnFire = value; }
        }
        public Animator animator;

        public override void Awake()
        {
            base.Awake();
            SceneBuilder.AddCallbackOnSceneReady(OnSceneReady);
            visualEnemyShip = ShipViewGameObjects.Instance.EnemyShip.transform;
        }

        void Start()
        {
            // The first AI simulation runs after half a second of eligible Update time.
            timeToNextSimulation = 0.5f;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        void OnSceneReady()
        {
            playerShip = Find.ComponentOnGameObject<Ship>(this);
            shipSimulationAI = Find.ComponentOnGameObject<EnemyShipSimulationAI>(this);
            cannons = Find.ComponentOrCreate<EnemyCannons>(gameObject);
            cannons.Initialize(Find.ComponentOnGameObject<EnemyShipManeuverability>(this), shipSimulationAI, playerShip, Find.ChildTransformByName(this, visualEnemyShip, "LoadedShipBobAnimationHolder/LoadedShip/Cannons"));
            var visualEnemyShipGo = visualEnemyShip.gameObject;
            healthBar = Find.ComponentOnChild<ProgressMeter>(this, visualEnemyShipGo, "Canvas/ProgressMeter");
            seaMonsterRamPoint = Find.ChildTransformByName(this, visualEnemyShip,"LoadedShipBobAnimationHolder/LoadedShip/SeaMonsterRamPoint");
            Transform HPHolder = Find.ChildTransformByName(this, visualEnemyShip, "LoadedShipBobAnimationHolder/LoadedShip/HPHolder");
            Transform canvas = Find.ChildTransformByName(this, visualEnemyShip, "Canvas");
            canvas.position = HPHolder.position;
            HP = shipSimulationAI.maxHealth;
            
            animator = Find.ComponentInChildren<Animator>(this, visualEnemyShip.gameObject);
        }
        
        void Update()
        {
            // Nothing below runs before the scene is ready, since the references it uses are only
            // set in OnSceneReady.
            if (!SceneBuilder.SceneIsReady) {
                Debug.LogFormat("{0} not ready", this);
                return;
            }
            if (HP > 0 && !isSleeping &&  GameData.session.HasPlayedTutorial()) {
                var dt = Time.deltaTime;
                cannons.UpdateDuringBattle(dt);

                // Adding the interval instead of resetting keeps a steady cadence: with an
                // interval of 0.5 and a frame that overshoots by 0.1, the next run comes 0.4 s
                // later. At most one run happens per frame.
                if ( (timeToNextSimulation -= dt)<=0)
                {
                    timeToNextSimulation += ShipViewSettings.Instance.AILogicLoopFrequencySeconds;
                    shipSimulationAI.Simulate();
                }
            }
            
            healthBar.SetProgress(HP / shipSimulationAI.maxHealth);

            if (IsOnFire && !needToExtinguishFire) {
                fireDuration -= Time.deltaTime;
                if (fireDuration < 0) {
                    IsOnFire = false;
                    fireDuration = 0;
                }
            }
        }

        /// <summary>
        /// Math.Round on the widened float rounds halves to even, so 0.125 gives 12%.
        /// </summary>
        string ToPercent(float val){
            return Math.Round(val * 100.0f) + "%";
        }

        /// <summary>
        /// Before the tutorial is played, each hit also removes half the maximum plus 1. For
        /// example, max 100, HP 100 and dmg 10 leave 100 - 51 - 10 = 39. HP is clamped at 0, so
        /// OnPlayerWon fires only on the hit that reaches 0.
        /// </summary>
        public void ApplyDamage(float dmg, bool isSeaMonster){
            if (HP > 0) {
                if(!GameData.session.HasPlayedTutorial()){
                    HP = Mathf.Max(0,HP - shipSimulationAI.maxHealth/2 - 1);
                }
                HP = Mathf.Max(0,HP - dmg);
                if (HP == 0) {
                    if(isSeaMonster){
                        ShipViewGameLogic.Instance.lastHitWithSeaMonster = true;
                    }
                    ShipViewGameLogic.Instance.OnPlayerWon();
                }
            }
        }

        /// <summary>
        /// A negative duration makes the fire last until it is extinguished. Otherwise the longer
        /// of the current and new remaining times is kept: 3 s left and a new 2 s fire stay at 3 s.
        /// </summary>
        public void SetOnfire(float duration) {
            IsOnFire = true;
            if (duration < 0) {
                needToExtinguishFire = true;
            } else {
                needToExtinguishFire = false;
                if (fireDuration < duration) {
                    fireDuration = duration;
                }
            }
        }

        public Transform GetSeaMonsterRamPoint() {
            return seaMonsterRamPoint;
        }

        public float GetHealth(){
            return HP;
        }

        /// <summary>
        /// Moves the visual ship down 3.85 units and tilts it to 90 degrees on z over 8 seconds.
        /// The sinking sound starts at once, and the callback runs before the ship is removed or
        /// hidden.
        /// </summary>
        public void SinkShip(Action callback=null) {
            Vector3 orgRot = visualEnemyShip.rotation.eulerAngles;
            Vector3 orgPos = visualEnemyShip.position;
            
            Vector3 newRot = orgRot;
            newRot.z = 90;
            Vector3 newPos = orgPos;
            newPos.y -= 3.85f;
            LeanTween.move(visualEnemyShip.gameObject, newPos, 8f);
            LeanTween.rotate(visualEnemyShip.gameObject, newRot, 8f).setOnComplete(() => {
                if(callback!=null){
                    callback();
                }
                if(GameData.session.HasPlayedTutorial()){
                    OnShipSunk();
                } else {
                    visualEnemyShip.position = orgPos;
                    visualEnemyShip.rotation = Quaternion.Euler(orgRot);
                    TutorialSounds.Instance.OnGhostShipSunk();
                    GameObject graphics = Find.ChildByName(this, visualEnemyShip.gameObject, "LoadedShipBobAnimationHolder/LoadedShip/GraphicsHolder");
                    graphics.SetActive(false);
                    Find.ChildByName(this, visualEnemyShip.gameObject, "FXShipTrail").SetActive(false);
                    Find.ChildByName(this, visualEnemyShip.gameObject, "Canvas").SetActive(false);
                }
            });
            ShipViewSounds.Instance.OnEnemyShipSinking(visualEnemyShip);
        }

        /// <summary>
        /// Removes the enemy ship's visual instance, its maneuverability component and this
        /// component.
        /// </summary>
        private void OnShipSunk() {
            ShipViewGameObjects.Instance.DestroyEnemyShipInstance();
            Destroy(SingleInstanceBehavior<EnemyShipManeuverability>.Instance);
            Destroy(this);
        }

        public void DebugSinkShip() {
        }

    }
}
