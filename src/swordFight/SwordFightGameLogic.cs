using System;
using System.Collections.Generic;
using System.Linq;
using encounters4;
using EvbeDex;
using TButt;
using UnityEngine;
using Random = UnityEngine.Random;

namespace swordFight
{
    public class SwordFightGameLogic : SingleInstanceBehavior<SwordFightGameLogic>
    {
        private GvrPointerPhysicsRaycaster raycaster;

        private SwordPrefabs prefabs;
        private ObjectInteraction objInteraction;
        private SwordFightWaveManager waveManager;
        private SwordFightSoundManager sound;
        private EnemyFactory factory;
        private SwordFightScoring scoring;

        private bool gameIsRunning;
        private bool gameOver;

        private GameObject sword;
        private GameObject bottle; // GameObject used when player is holding bottle in hand before throw
        private Transform swordMeasurePoint;
        private Transform swordCollider;
        private Vector3 lastSwordPos;
        private float slashTime;
        private bool swordIsIntersecting;
        private HittableObject swordHittable;
        private HittableObject.HittableObjectCollider swordHittableCollider;
        private Transform bottleInHand; // Transform for where the bottle in hand is being held
        private Transform throwBottleStartTransform; // Transform for where the bottle will be thrown from

        private bool isHoldingBottle;
        private bool bottleReadyForThrowing;
        private float throwBottleCooldown;

        private List<HittableObject> activeHittableObjects; // is the list of hittable object that can be hit by the sword
        private List<HittableObject> hittableObjectsToRemove;

        private const string throwId = "throw-";
        private const string explosionId = "explosion-";
        private const string spawnId = "spawn-";
        private const string explode = "explode-";
        private const string runner = "Runner";
        private const string thrower = "Thrower";
        private Dictionary<string, Action<Transform>> soundCallbacks;

        private SwordfightGUI gui;

        private float gameOverCounter = 1f;
        private Vector3[] buffer;
        private int bufferSize = 4;
        private int bufferIndex;
        private bool bufferFull;
        private bool bufferHasValue;

        /// <summary>
        /// Writes one slash delta into a four-slot ring buffer. Once the index wraps back to 0,
        /// bufferFull is set and the oldest slot is overwritten next.
        /// </summary>
        private void AddToBuffer(Vector3 v)
        {
            buffer[bufferIndex] = v;
            bufferIndex++;
            if (bufferIndex >= buffer.Length)
            {
                bufferIndex = 0;
                bufferFull = true;
            }
            bufferHasValue = true;
        }

        /// <summary>
        /// Sums every slot, starting at the oldest and going to the newest. Unwritten slots are
        /// still Vector3.zero, so a partly filled buffer gives only the sum of the deltas seen so
        /// far. The result is a summed displacement, not an average: four deltas of (0,0,0.2) give
        /// (0,0,0.8).
        /// </summary>
        private Vector3 GetBufferResult()
        {
            var v = Vector3.zero;
            var index = bufferIndex;
            for (int i = 0; i < buffer.Length; i++)
            {
                v += buffer[index];
                index++;
                if (index >= buffer.Length) index = 0;
            }
            return v;
        }

        /// <summary>
        /// Allocates a fresh zeroed array so no stale deltas from an earlier slash leak into the
        /// next hit's force.
        /// </summary>
        private void ClearBuffer()
        {
            buffer = new Vector3[bufferSize];
            bufferIndex = 0;
            bufferFull = false;
            bufferHasValue = false;
        }

        public override void Awake()
        {
            base.Awake();
            scoring = Find.ComponentOnGameObject<SwordFightScoring>(this);
            sound = Find.ComponentOnGameObject<SwordFightSoundManager>(this);
            prefabs = Find.ComponentOnGameObject<SwordPrefabs>(this);
            sword = Find.ChildByName(this, "PlayerSword");
            swordMeasurePoint = Find.ChildByName(this, sword, "MeasurePoint").transform;
            swordCollider = Find.ChildByName(this, sword, "Collider").transform;

            // This local hides the raycaster field, so the field itself is never assigned here.
            var raycaster = Find.ComponentOnGameObject<GvrPointerPhysicsRaycaster>(this);

            objInteraction = new ObjectInteraction(raycaster);
            objInteraction.Enable();

            swordHittable = sword.AddComponent<HittableObject>();
            swordHittable.type = HittableObject.HittableType.Sword;

            swordHittableCollider = swordCollider.gameObject.AddComponent<HittableObject.HittableObjectCollider>();
            swordHittableCollider.owner = swordHittable;
            swordHittableCollider.rb = swordCollider.gameObject.GetComponent<Rigidbody>();
            swordHittableCollider.coll = swordCollider.gameObject.GetComponent<Collider>();
            swordHittable.childColliders = new[] {swordHittableCollider};

            Find.ComponentOnChild<ColliderCollisionEvent>(this, sword, "Collider").OnCollisionEnterCallback = OnSwordCollisionEnter;
            Find.ComponentOnChild<ColliderTriggerEvent>(this, sword, "Trigger").OnTriggerExitCallback = OnSwordTriggerExit;


            // Both lists start with a capacity of 16. activeHittableObjects is iterated during
            // physics and explosions, so despawns are queued in hittableObjectsToRemove instead of
            // being removed mid-loop.
            activeHittableObjects = new List<HittableObject>(16);
            hittableObjectsToRemove = new List<HittableObject>(16);

            buffer = new Vector3[bufferSize];
            bufferIndex = 0;

            var stackedBarrelSpawnPoints = GetChildTransforms(Find.ChildTransformByName(this, "StackedBarrelSpawnPoints"));
            Collections.Shuffle(stackedBarrelSpawnPoints);

            // make a holder object to be the parent of all the objects that we spawn so that we can delete them en masse later
            var spawnedObjectsHolder = new GameObject("SpawnedObjectsHolder");
            factory = new EnemyFactory(prefabs, spawnedObjectsHolder.transform);

            // get the script that's in charge of spawning waves for the game
            waveManager = Find.ComponentOnChild<SwordFightWaveManager>(this, "/WaveManager");
            // The stacked barrel points were shuffled above, so stacked barrels take different
            // points each session.
            waveManager.Init(factory, GetChildTransforms(Find.ChildTransformByName(this, "RunnerSpawnPoints")), GetChildTransforms(Find.ChildTransformByName(this, "ThrowerSpawnPoints")), stackedBarrelSpawnPoints);

            // add all the hittable object onSpawned and onDespawn callbacks so that we can collision check against them later in FixedUpdate
            var allHittableObjects = waveManager.GetAllHittableObjects();
            for (int i = 0; i < allHittableObjects.Count; i++)
            {
                // Despawns are only queued here. They leave the active list at the end of
                // FixedUpdate in RemoveDeadObjectsFromList, which keeps indices stable while
                // ResolveCollisions or Explode are looping.
                allHittableObjects[i].onSpawned += delegate (HittableObject hitObj)
                {
                    activeHittableObjects.Add(hitObj);
                };
                allHittableObjects[i].onDeSpawned += delegate (HittableObject hitObj)
                {
                    hittableObjectsToRemove.Add(hitObj);
                };
                // make sure to catch the case where it's spawned by default so we hit both the spawn and despawn case
                if (allHittableObjects[i].isSpawned) activeHittableObjects.Add(allHittableObjects[i]);
            }
        }

        private void Start()
        {
            // The sword is parented to the controller, and FixedUpdate also overwrites its world
            // pose every physics step.
            sword.transform.SetParent(ControllerTransform.Instance.transform);
            sword.transform.localPosition = Vector3.zero;

            bottle = Instantiate(prefabs.HoldingBottleRig, ControllerTransform.Instance.transform);
            bottleInHand = Find.ChildTransformByName(this, bottle.transform, "RotationHolder");
            throwBottleStartTransform = Find.ChildTransformByName(this, bottleInHand, "Bottle");

            bottleInHand.localRotation = Quaternion.Euler(90, 0, 0); // rotate it so that the player's hand can properly hold it (!!Magic numbers!!)

            var BottleObject = Instantiate(prefabs.BottlePrefab, throwBottleStartTransform);

            // callbacks
            soundCallbacks = new Dictionary<string, Action<Transform>>();
            // Each key is type + label + "->" + hitter type. The label separates Runner and
            // Thrower bodies that share HittableType.Body. Calls with no label register under the
            // empty label, so they only match objects whose Label is empty.
            RegisterSoundCollisionCallback(HittableObject.HittableType.Body, HittableObject.HittableType.Sword, sound.OnRunnerHitBySword, runner);
            RegisterSoundCollisionCallback(HittableObject.HittableType.Bottle, HittableObject.HittableType.Sword, sound.OnBottleHitBySword);
            RegisterSoundCollisionCallback(HittableObject.HittableType.Barrel, HittableObject.HittableType.Sword, sound.OnBarrelHitBySword);
            RegisterSoundCollisionCallback(HittableObject.HittableType.Bottle, HittableObject.HittableType.Bottle, sound.OnBottleHitByBottle);
            RegisterSoundCollisionCallback(HittableObject.HittableType.Body, HittableObject.HittableType.Ragdoll, sound.OnRunnerHitByRagdoll, runner);
            RegisterSoundCollisionCallback(HittableObject.HittableType.Body, HittableObject.HittableType.Ragdoll, sound.OnThrowerHitByRagdoll, thrower);
            RegisterSoundCollisionCallback(HittableObject.HittableType.Body, HittableObject.HittableType.Bottle, sound.OnRunnerHitByBottle, runner);
            RegisterSoundCollisionCallback(HittableObject.HittableType.Body, HittableObject.HittableType.Bottle, sound.OnThrowerHitByBottle, thrower);
            RegisterSoundCollisionCallback(HittableObject.HittableType.Barrel, HittableObject.HittableType.Bottle, sound.OnBarrelHitByBottle);
            // Throw keys carry no label, so every thrown object of one type shares a single sound.
            RegisterSoundThrowObject(HittableObject.HittableType.Bottle, sound.OnStartThrowingBottle);
            RegisterSoundThrowObject(HittableObject.HittableType.Barrel, sound.OnStartThrowingBarrel);
            RegisterSoundSpawnObject(HittableObject.HittableType.Body, sound.OnRunnerSpawned, runner);
            // Both labels map to OnRunnerSpawned, so throwers reuse the runner spawn sound.
            RegisterSoundSpawnObject(HittableObject.HittableType.Body, sound.OnRunnerSpawned, thrower);
            RegisterSoundSpawnObject(HittableObject.HittableType.Barrel, sound.OnRollingBarrelSpawned);
            RegisterSoundExplodeObject(HittableObject.HittableType.Body, sound.OnRunnerExplodedNormal, runner); // runner
            RegisterSoundExplodeObject(HittableObject.HittableType.Body, sound.OnThrowerExplodeNormal, thrower); // thrower

            // deactivate the bottle and sword that we know start off as inactive
            bottle.SetActive(false);
            sword.SetActive(false);

			// show start screen now that we know all the callbacks are hooked up. add buttons and then show
			gui = Find.ComponentOnChild<SwordfightGUI>(this, "SwordFightGUI");
            gui.startScreen.SetButtonTextAndCallback(null, OnStartGameButtonClicked);
            gui.startScreen.Show();
        }

        public void OnStartGameButtonClicked()
        {
            gui.startScreen.Hide();
            gameIsRunning = true;

			// turn on the sword after the start screen is gone
			sword.SetActive(true);

			// DO NOT DELETE THIS CALL
			sound.OnGameStarted();
        }

        public void OnEndGameButtonClicked()
        {
			TetraScenes.LoadCaptainsCabin();
        }

        /// <summary>
        /// Every active, spawned object with hittableByExplosions inside blastRadius of position is
        /// affected, and so is triggeredBy regardless of distance. A barrel caught in range is not
        /// pushed. It is set to explode after 0.5 s plus 0.1 s per metre of distance, so a barrel 3
        /// m away goes off after 0.8 s, which is what makes chains ripple outward. The force
        /// parameter is not used. The upward push is 20, or 500 for stacked explosions, plus a
        /// further 500 for throwers.
        /// </summary>
        public void Explode(Vector3 position, float blastRadius, float force, bool isStackedExplosion = false, HittableObject triggeredBy = null)
        {
            if (isStackedExplosion)
            {
                scoring.GetScoreFromStackedExplosion();
            }
            // loop through to see if anything intersects the sphere created by the explosion
            for (int i = 0; i < activeHittableObjects.Count; i++)
            {
                var hitObj = activeHittableObjects[i];
                var triggeredByThis = triggeredBy == hitObj;
                if (hitObj.isSpawned && hitObj.hittableByExplosions)
                {
                    var directionVec = hitObj.GetBodyPartPosition() - position;
                    var mag = directionVec.magnitude;
                    // The triggering object counts as inside the blast even if its body part is
                    // farther than blastRadius.
                    if (mag < blastRadius || triggeredByThis)
                    {
                        if (!isStackedExplosion)
                        {
                            PlaySoundOnExplode(hitObj);
                        }
                        if (hitObj.type == HittableObject.HittableType.Barrel)
                        {
                            var barrel = hitObj.gameObject.GetComponent<ExplodingBarrel>();
                            if (barrel != null)
                            {
                                barrel.DelayedExplode(0.5f + (mag * .1f));
                                sound.OnBarrelWaitingToExplode(barrel.transform);
                                // The continue skips scoring and force, so a chained barrel scores
                                // nothing until its own delayed explosion runs.
                                continue;
                            }
                        }

                        // One random collider of the object receives the upward impulse, which
                        // varies how ragdolls tumble.
                        var rand = Random.Range(0, hitObj.childColliders.Length);
                        var rb = hitObj.childColliders[rand].rb;
                        var f = isStackedExplosion ? 500 : 20;
                        if (isStackedExplosion && hitObj.Label == thrower)
                        {
                            f += 500;
                        }
                        // increment the score
                        scoring.CalcScoreFromExplosion(hitObj, isStackedExplosion);

                        // Setting both isHit and hitResolved keeps ResolveCollisions from handling
                        // this object again as a sword or bottle hit.
                        hitObj.isHit = true;
                        hitObj.hitResolved = true;
                        hitObj.ApplyForceOnHit(rb, Vector3.zero, new Vector3(0, f, 0));

                        // Stacked-blast victims other than throwers are removed after 15 s,
                        // leaving their ragdolls visible for a while.
                        if (isStackedExplosion && hitObj.Label != thrower)
                        {
                            hitObj.DeactivateWithDelay(15.0f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reached when either lives run out or all waves finish. gameOver makes Update stop game
        /// logic and FixedUpdate stop resolving collisions from then on.
        /// </summary>
        private void OnGameEnded()
        {
            gameOver = true;
            gameIsRunning = false; // to indicate game is no longer running (for background music play)
			gui.endScreen.Show();
			gui.endScreen.SetButtonTextAndCallback(null, OnEndGameButtonClicked); 
			sword.SetActive(false);

			SwordFightOutcome outcome;

			// check the win condition
			if (scoring.IsOutOfLife())
			{
				gui.endScreen.SetText(Locale.Instance.GetString("Swordfight/Lose"));
				sound.OnGameEndedFail();
				outcome = SwordFightOutcome.PlayerDefeat;
			}
			else
			{
                var resultText = Locale.Instance.GetString("Swordfight/WinLevel" + scoring.GetLevel());
                gui.endScreen.SetText(resultText);				sound.OnGameEndedSuccess();
				outcome = SwordFightOutcome.PlayerVictory;
			}

            // set win level
            outcome |= (SwordFightOutcome) ((1 << scoring.GetLevel()) << 2);

			// The outcome is written only when a story encounter is queued. It goes to the front
			// one without removing it.
			if (GameData.session.EncounterQueue.Any())
			{
                Encounter current = GameData.session.EncounterQueue.Peek();
				current.swordFightOutcome = outcome;
			}
		}

		private void Update()
        {
            // Pointer interaction is processed even after game over so the end screen button still
            // responds.
            objInteraction.Process();

            if (gameOver) return;

			if (scoring.IsOutOfLife())
			{
				OnGameEnded();
				return;
			}

            if (gameIsRunning)
            {
                waveManager.OnTick();

                if (!waveManager.WavesCompleted())
                {
                    HittableObject spawnedObject;
                    if (waveManager.TrySpawnObject(out spawnedObject))
                    {
                        PlaySoundOnSpawn(spawnedObject);
                    }
                    ThrowableObject throwable;
                    EnemyThrower thrower;
                    if (waveManager.TryThrowObject(out throwable, out thrower))
                    {
                        PlaySoundOnThrow(throwable.hittableObject.type, throwable.transform);
                    }
                }
                else
                {
                    OnGameEnded();
                    return;
                }
            }

            // The cooldown keeps counting down below zero while idle. The 0.5 s set in ThrowBottle
            // is enforced only by this check on press.
            throwBottleCooldown -= Time.deltaTime;
            if (throwBottleCooldown <= 0 && TBDaydreamController.GetButtonDown(TBAVRInputType.ClickButton) && gameIsRunning)
            {
                RaiseBottle();
            }

            // start throwing the bottle and turn the sword back on
            if (TBDaydreamController.GetButtonUp(TBAVRInputType.ClickButton) && isHoldingBottle)
            {
                ThrowBottle();
            }
        }

        private void RaiseBottle()
        {
            isHoldingBottle = true;
            bottleReadyForThrowing = false;
            sword.SetActive(false);
            bottle.SetActive(true);

            // animates the holding of the bottle during throw
            LeanTween.cancel(bottleInHand.gameObject);
            LeanTween.rotateLocal(bottleInHand.gameObject, new Vector3(-33, 0, 0), 0.25f).setEase(LeanTweenType.easeOutQuad).setOnComplete(
                () => bottleReadyForThrowing = true);
        }

        private void ThrowBottle()
        {
            isHoldingBottle = false;
            throwBottleCooldown = 0.5f;

            var projectile = factory.BuildPlayerThrowableBottle();
            projectile.transform.position = throwBottleStartTransform.position;
            projectile.transform.rotation = throwBottleStartTransform.rotation;
            projectile.gameObject.SetActive(true);
            Find.ComponentOrCreate<TimeToLive>(projectile.gameObject);
            var rb = Find.ComponentOrCreate<Rigidbody>(projectile.gameObject);
            rb.isKinematic = false;
            // The impulse follows the controller's forward direction, not the bottle's own
            // orientation.
            rb.AddForce(ControllerTransform.Forward * 10, ForceMode.Impulse);
            rb.AddTorque(10, 0, 0, ForceMode.Impulse);

			RemoveBottle();
			sound.OnThrowBottle(projectile.transform);
        }

        // hides the bottle from the player's hand
        // and restores the sword back to the player
        private void RemoveBottle()
        {
            bottle.SetActive(false);
            bottleInHand.localRotation = Quaternion.Euler(90, 0, 0);
            LeanTween.cancel(bottleInHand.gameObject);
            // The sword reappears 0.3 s after release. Cancelling first leaves only one restore
            // pending.
            LeanTween.delayedCall(bottleInHand.gameObject, 0.3f, () =>
            {
                isHoldingBottle = false;
                sword.SetActive(true);
            });
        }

        private Transform[] GetChildTransforms(Transform t)
        {
            var children = new Transform[t.childCount];
            for (int i = 0; i < t.childCount; i++)
            {
                children[i] = t.GetChild(i);
            }
            return children;
        }

        private void FixedUpdate()
        {
            // Sword pose comes from the controller. Without it the whole step is skipped,
            // including collision resolution and list cleanup.
            if (ControllerTransform.GetInstance() == null)
            {
                DebugText.Print("Cannot get reference to ControllerTransform!!"); 
                return;
            }

            // pull the position and rotation off of the controller 
            var position = ControllerTransform.Position;
            var rotation = ControllerTransform.Rotation;

            sword.transform.position = position;
            sword.transform.rotation = rotation;

            swordCollider.position = position;
            swordCollider.rotation = rotation;

            // The sword collider's rigidbody is teleported each step. Zeroing its velocity keeps
            // leftover physics velocity from moving it between steps.
            swordHittableCollider.rb.velocity = Vector3.zero;
            swordHittableCollider.rb.angularVelocity = Vector3.zero;

            // check to see if the sword collider should turn on or off (when the detected velocity changes a lot)
            var slashDeltaPosition = lastSwordPos - swordMeasurePoint.position;
            // The collider is enabled only when the tip moved more than 0.1 m since the last
            // physics step (0.01 is the squared distance).
            if (slashDeltaPosition.sqrMagnitude > 0.01f)
            {
                AddToBuffer(slashDeltaPosition);

                slashTime = Time.time;
                // // sword changes a lot, this is a "slash", sqrMagnitude avoids square root calculation. original the detection range is 0.1 (sqrMag=0.01f)
                swordCollider.gameObject.SetActive(true);
            }
            else if (bufferHasValue)
            {
                // The collider stays active for 0.5 s after the last fast movement, then the
                // buffer is cleared so the next slash starts fresh.
                if (Time.time > slashTime + 0.5f)
                {
                // if we haven't been slashing for long enough, turn it off
                    swordCollider.gameObject.SetActive(false);
                    ClearBuffer();
                }
            }
            lastSwordPos = swordMeasurePoint.position;

            if (gameOver == false) ResolveCollisions();

            // clean up dead objects in our main list
            RemoveDeadObjectsFromList();
        }

        private void ResolveCollisions()
        {
            for (int i = 0; i < activeHittableObjects.Count; i++)
            {
                var target = activeHittableObjects[i];
                // loop through and see if anything left needs redecision
                if (target.isHit && !target.hitResolved)
                {
                    HittableObject.HittableObjectCollider otherColl = target.hitByObject;
                    if (otherColl != null)
                    {
                        var other = otherColl.owner;
                        if (other.isHit) other.hitResolved = true; // stops it from running twice

                        if (otherColl.owner.type == HittableObject.HittableType.Sword)
                        {
                            otherColl.owner.ResetWasHit();

                            // if we've been hit by a barrel, we lose a life
                            if (target.type == HittableObject.HittableType.Barrel)
                            {
                                scoring.LoseLife();
                            }
                        }
                    }

                    target.hitResolved = true; // stops it from running twice

                    // a hit with no recorded hitter has nothing more to resolve
                    if (otherColl == null) continue;
                    PlaySoundOnHit(target, otherColl.owner.type, target.transform);
                    scoring.CalcScoreFromCollision(target, otherColl.owner);

                    // optional, if we wish to abort this hit sequence, do it now (particularly valuable for ragdolls)
                    if (target.CheckShouldAbortHitSequence(otherColl))
                    {
                        // This return ends the whole loop, not just this target, so later targets
                        // wait until the next FixedUpdate.
                        return;
                    }

                    // unity's physics system has already handled the bounce off, so we
                    // can just read that here.
                    var newForce = otherColl.rb.velocity;

                    // if we hit the sword, the sword controlls the motion of the 
                    // resulting object, so determine "line of force" here.
                    if (otherColl.owner.type == HittableObject.HittableType.Sword)
                    {
                        // A body takes 250 times the summed slash displacement, other objects 10
                        // times, each with an upward push of 10. For example, a summed delta of
                        // (0,0,0.8) on a body gives (0,10,-200).
                        var forceFactor = target.type == HittableObject.HittableType.Body ? -250 : -10;
                        newForce = GetBufferResult() * forceFactor + new Vector3(0, 10, 0);
                    }

                    target.ApplyForce(newForce);

                    if (target.type == HittableObject.HittableType.Body)
                    {
                        // After the first hit a body becomes a Ragdoll, so later contacts use the
                        // Ragdoll sound and score keys. It also stops being hit by ragdolls, which
                        // would otherwise include itself.
                        target.type = HittableObject.HittableType.Ragdoll;
                        target.hittableByRagdoll = false; // because you can't hit your self
                    }
                }
            }
        }

        private void RemoveDeadObjectsFromList()
        {
            // Objects that despawn in callbacks during this loop are added to the list and then
            // cleared without being removed.
            var count = hittableObjectsToRemove.Count;
            for (int i = 0; i < count; i++)
            {
                activeHittableObjects.Remove(hittableObjectsToRemove[i]);
            }
            hittableObjectsToRemove.Clear();
        }

        private void OnSwordCollisionEnter(Collision other)
        {
        }

        private void OnSwordTriggerExit(Collider coll)
        {
        }

        // registers a callback for when particular object A gets hit by an object B
        // for example: blue barrel explodes when hit by a sword
        private void RegisterSoundCollisionCallback(HittableObject.HittableType hitObject, HittableObject.HittableType wasHitBy, Action<Transform> soundCallback, string hitObjLabel = "")
        {
            soundCallbacks[CollisionSoundId(hitObject, wasHitBy, hitObjLabel)] = soundCallback;
        }

        // registers a callback for when an object A is thrown
        // for example: barrel is thrown or bottle is thrown
        private void RegisterSoundThrowObject(HittableObject.HittableType typeThrown, Action<Transform> soundCallback)
        {
            soundCallbacks[throwId + typeThrown.ToString()] = soundCallback;
        }

        // registers a callback for when an object A is spawned
        // for example: barrels spawn, runners spawn
        private void RegisterSoundSpawnObject(HittableObject.HittableType typeSpawning, Action<Transform> soundCallback, string hitObjLabel = "")
        {
            soundCallbacks[spawnId + typeSpawning.ToString() + hitObjLabel] = soundCallback;
        }

        // registers a callback for when an object A explodes
        private void RegisterSoundExplodeObject(HittableObject.HittableType explodeObj, Action<Transform> soundCallback, string hitObjLabel)
        {
            soundCallbacks[explode + explodeObj + hitObjLabel] = soundCallback;
        }

        private void PlaySoundOnThrow(HittableObject.HittableType typeThrown, Transform t)
        {
            string throwingId = throwId + typeThrown.ToString();
            PlaySoundId(throwingId, t);
        }

        private void PlaySoundOnSpawn(HittableObject spawningObject)
        {
            string spawningId = spawnId + spawningObject.type.ToString() + spawningObject.Label;
            PlaySoundId(spawningId, spawningObject.transform);
        }

        private void PlaySoundOnHit(HittableObject hitObject, HittableObject.HittableType wasHitBy, Transform t)
        {
            string collisionId = CollisionSoundId(hitObject.type, wasHitBy, hitObject.Label);
            PlaySoundId(collisionId, hitObject.transform);
        }

        private void PlaySoundOnExplode(HittableObject explodeObj)
        {
            string explosionId = explode + explodeObj.type + explodeObj.Label; 
            PlaySoundId(explosionId, explodeObj.transform);
        }

        private string CollisionSoundId(HittableObject.HittableType hitObject, HittableObject.HittableType wasHitBy, string bodyType)
        {
            // The format is type, then label, then "->", then hitter type, for example "Body" +
            // "Runner" + "->" + "Sword".
            return hitObject + bodyType + "->" + wasHitBy;
        }

        private void PlaySoundId(string id, Transform t)
        {
            // Unregistered combinations are silently ignored, so only the pairs set up in Start
            // make a sound.
            if (soundCallbacks.ContainsKey(id))
            {
                soundCallbacks[id](t);
            }
        }
    }
}
