/*
 * Drives the on-screen side of one player cannon. Crew work fills a 0..1 reload meter, and Shoot
 * runs a coroutine that spends ammo, starts the cooldown and hands off to a shooting routine
 * picked by the cannon type string. The hit callback then damages the enemy ship and spawns
 * effects. Init must run after cannonSettings is assigned and before Update or Work, because it
 * resolves child objects and subscribes to mode changes, which OnDestroy undoes. Aiming, manning,
 * cooldown and ammo state combine in ShouldDisplayArc, which Update uses to show and colour the
 * aim line or the shotgun spread mesh.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace shipview
{
	public class VisualCannon : MonoBehaviour
	{
		[HideInInspector] public CannonDefinition cannonSettings;
		[HideInInspector] public Ship ship;

		/// <summary>
		/// Cannonballs start from this point, and DrawArc also uses it as the first point of the
		/// aim arc.
		/// </summary>
		private Transform spawnCannonballPos;

		private GameObject activeCannon;
		private GameObject destroyedCannon1;
		private GameObject destroyedCannon2;
		/// <summary>
		/// Bound in Init to the child meter, which mirrors progress through SetProgress and is
		/// shown or hidden through SetProgressVisible.
		/// </summary>
		private ProgressMeter reloadProgress;

		// Animation controller
		private Animator cannonAnimator;

		// Crew thing
		private float progress = 0;
		/// <summary>
		/// An absolute Time.time at which Update hides the reload meter; Work pushes it 2 seconds
		/// past the latest work frame.
		/// </summary>
		private float hideProgressTimer;
		private bool progressVisible;
		/// <summary>
		/// An absolute Time.time timestamp, not a duration: firing is blocked until Time.time
		/// passes it.
		/// </summary>
		private float cooldown;

		// Ammo thing
		private bool hasAmmo;
		/// <summary>
		/// Set only by SetAmmoToken. When it is null while hasAmmo is true, the shot counts as
		/// scrap ammo.
		/// </summary>
		private CargoToken ammoToken;

		// MachineGun things:
		private float windingUpMachineGunTimeLeft = 0f;

		/// <summary>
		/// Only non-shotgun cannons get this renderer in Init; shotguns use shotgunSpreadVisualizer
		/// instead, and later code picks between them with the same type check.
		/// </summary>
		private LineRenderer lr;

		private MeshRenderer shotgunSpreadVisualizer;

		// Direction things:
		private Transform scaleHolder;
		private bool isAiming;
		private Transform aimTargetTransform;

		private bool isManned;

		// Materials that change depending on state
		public Material notReadyLRMat;
		public Material readyLRMat;

		// Settings get initiated later so that this object can be activated and deactivate.
		private ShipViewPrefabs prefabs;
		private ObjectPoolManager objectPool;
		private ShipViewSettings settings;
		private ShipViewSounds sounds;

		/// <summary>
		/// Every condition must hold for the arc to show, so it disappears during cooldown, without
		/// ammo, while unmanned, outside battle, or while a room is being selected.
		/// </summary>
		public bool ShouldDisplayArc
		{
			get
			{
				return isAiming 
					&& IsManned() 
					&& !IsCoolingDown() 
					&& hasAmmo 
					&& ShipViewMode.IsInBattle()
					&& !EvbeDex.SingleInstanceBehavior<ShipInteraction>.Instance.IsSelectingRoom()
					;
			}
		}

		public void Init()
		{
			prefabs = ShipViewPrefabs.Instance;
			objectPool = EvbeDex.SingletonBehavior<ObjectPoolManager>.Instance;
			settings = ShipViewSettings.Instance;
			sounds = EvbeDex.SingleInstanceBehavior<ShipViewSounds>.Instance;

			// Looks up the child objects by name, so the prefab must contain children with exactly
			// these names.
			activeCannon = EvbeDex.Find.ChildByName(this, "CannonActive");
			destroyedCannon1 = EvbeDex.Find.ChildByName(this, "CannonDestroyed1");
			destroyedCannon2 = EvbeDex.Find.ChildByName(this, "CannonDestroyed2");
			reloadProgress = EvbeDex.Find.ComponentOnChild<ProgressMeter>(this, "GUIReloadCannonMeter");
			spawnCannonballPos = EvbeDex.Find.ChildTransformByName(this, "SpawnCannonball");

			scaleHolder = ShipViewGameObjects.Instance.ScaleHolder.transform;

			// Shows the intact cannon and hides both destroyed variants.
			SetAsDestroyed(false);
			cooldown = 0.0f;

			if (cannonSettings.GetCannonType() == "MachineGun")
			{
				// Only machine guns keep this animator; it is passed to the machine gun shooting
				// coroutine.
				cannonAnimator = EvbeDex.Find.ComponentOnChild<Animator>(this, "CannonActive");
			}

			if (cannonSettings.GetCannonType() == "Shotgun")
			{
				shotgunSpreadVisualizer = EvbeDex.Find.ComponentOnChild<MeshRenderer>(this, "SpreadVisualizer");
			}
			else
			{
				lr = EvbeDex.Find.ComponentOnChild<LineRenderer>(this, "SpawnCannonball");
			}

			SetProgressVisible(false);

			// Subscribing here rather than in Awake keeps the handler from running before the
			// renderers above have been resolved.
			ShipViewMode.OnShipViewModeChanged += OnShipViewModeChanged;
		}

		void OnDestroy()
		{
			ShipViewMode.OnShipViewModeChanged -= OnShipViewModeChanged;
		}

		void OnShipViewModeChanged(ShipViewMode.Mode mode)
		{
			if (cannonSettings.GetCannonType() == "Shotgun")
			{
				shotgunSpreadVisualizer.enabled = ShipViewMode.IsInBattle();
			}
			else
			{
				lr.enabled = ShipViewMode.IsInBattle();
			}

			SetProgressVisible(false);
		}

		private void Update()
		{

			// Nothing updates outside battle, including the machine gun wind-up countdown.
			if (ShipViewMode.IsInBattle())
			{

				if (progressVisible)
				{
					if (Time.time > hideProgressTimer)
					{
						SetProgressVisible(false);
					}
				}

				bool shouldDisplayArc = ShouldDisplayArc;

				if (cannonSettings.GetCannonType() == "Shotgun")
				{
					shotgunSpreadVisualizer.enabled = shouldDisplayArc;
				}
				else
				{
					lr.enabled = shouldDisplayArc;
				}

				if (shouldDisplayArc)
				{
					// The aim line uses the ready material only once progress has reached exactly
					// 1.
					Material mat = IsFullyLoaded() ? readyLRMat : notReadyLRMat;
					if (cannonSettings.GetCannonType() == "Shotgun")
					{
						shotgunSpreadVisualizer.material = mat;
					}
					else
					{
						lr.material = mat;
					}
				}

				if (windingUpMachineGunTimeLeft > 0f)
				{
					windingUpMachineGunTimeLeft -= Time.deltaTime;
				}
			}
		}

		public void WorkStart()
		{
			isManned = true;
		}

		public void WorkStop()
		{
			isManned = false;
		}

		public bool NeedsAmmo()
		{
			return !hasAmmo;
		}

		public bool IsFullyLoaded()
		{
			// The exact comparison works because Work clamps progress with Clamp01, so a full load
			// lands on 1f exactly.
			return progress == 1f;
		}

		public bool IsManned()
		{
			return isManned;
		}

		public bool IsCoolingDown()
		{
			return Time.time <= cooldown;
		}

		public bool IsReadyToShoot()
		{
			return IsFullyLoaded() && IsManned();
		}

		public Vector3 GetCannonballSpawnPoint()
		{
			return spawnCannonballPos.position;
		}

		public void SetAmmoToken(CargoToken token)
		{
			hasAmmo = true;
			ammoToken = token;
		}

		/// <summary>
		/// Marks the cannon loaded without a cargo token, so ShootCoroutine takes the scrap branch.
		/// </summary>
		public void UseScrapAmmo()
		{
			hasAmmo = true;
		}

		public void SetAsDestroyed(bool isDestroyed)
		{
			SetProgressVisible(false);
			activeCannon.SetActive(!isDestroyed);
			// A single random draw picks one of the two destroyed models, each with a 50% chance;
			// when isDestroyed is false both stay hidden.
			float rnd = UnityEngine.Random.value;
			destroyedCannon1.SetActive(isDestroyed && rnd < 0.5f);
			destroyedCannon2.SetActive(isDestroyed && rnd >= 0.5f);
		}

		private void SetProgressVisible(bool v)
		{
			progressVisible = v;
			reloadProgress.SetVisible(v);
		}

		private void SetProgress(float p)
		{
			progress = p;
			reloadProgress.SetProgress(p);
		}

		/// <summary>
		/// Called each frame a crew member works the cannon. Each call adds skillCannon /
		/// reloadDuration * deltaTime. For example, with skillCannon 1 and reloadDuration 4, a full
		/// load takes about 4 seconds of work; with skill 2 it takes about 2 seconds.
		/// </summary>
		public void Work(CrewMember member)
		{

			if (ShipViewMode.IsInBattle())
			{

				if (Time.time < cooldown)
				{
					// Cooling down
					return;
				}

				if (!progressVisible)
				{
					SetProgressVisible(true);
				}

				// With no ammo the meter stays visible but is held at zero, so crew work does
				// nothing.
				if (!hasAmmo)
				{
					SetProgress(0);
					return;
				}

				SetProgress(Mathf.Clamp01(progress + member.skillCannon * (1f / cannonSettings.reloadDuration) * Time.deltaTime));

				hideProgressTimer = Time.time + 2f;
			}
		}

		public void Shoot(CannonShooting.CannonShootInfo targetInfo, CannonShooting.CannonAimInfo hitInfo, float delay)
		{
			StartCoroutine(ShootCoroutine(targetInfo, hitInfo, delay));
		}

		private IEnumerator ShootCoroutine(CannonShooting.CannonShootInfo shootInfo, CannonShooting.CannonAimInfo aimInfo, float delay)
		{
			// The cooldown includes the pre-fire delay. With cooldownDuration 3 and delay 0.5, the
			// cannon is blocked for 3.5 seconds after Shoot is called.
			cooldown = Time.time + cannonSettings.cooldownDuration + delay;
			// Progress is reset before the wait, so IsReadyToShoot is already false during the
			// delay and the same load cannot be fired twice.
			SetProgress(0);
			SetProgressVisible(false);

			yield return new WaitForSeconds(delay);

			// A cargo token is used up and clears hasAmmo. The scrap branch leaves hasAmmo as it
			// is, so scrap ammo can keep being reloaded.
			if (ammoToken != null)
			{
				ammoToken.PermanentlyRemoveContent();
				hasAmmo = false;
				ammoToken = null;
				EvbeDex.SingleInstanceBehavior<ShipViewTracking>.Instance.OnAmmoUsed();
			}
			else
			{
				shootInfo.usesScrapAmmo = true;
				EvbeDex.SingleInstanceBehavior<ShipViewTracking>.Instance.OnScrapCannonballFired();
			}

			// The shot counter is kept per player ship, indexed by the session's current ship id.
			GameData.session.ShipUnlockData.numCannonsFired[GameData.session.PlayerShipId]++;


			// Machine guns play a wind-up sound in their own branch instead of the normal firing
			// sound.
			if (cannonSettings.GetCannonType() != "MachineGun")
			{
				sounds.OnFireCannon(transform , cannonSettings.soundId);
			}

			activeCannon.GetComponentInChildren<Animator>().SetBool("Shoot", true);

			if (cannonSettings.GetCannonType() == "Mortar")
			{
				CannonShooting.ShootMortar(scaleHolder, spawnCannonballPos, shootInfo, aimInfo, cannonSettings, isPlayer: true,
					delegate(CannonShooting.CannonHitResult result) { OnCannonballReachedEndOfPath(result); });
			}
			else if (cannonSettings.GetCannonType() == "Shotgun")
			{
				CannonShooting.ShootShotgunTowardsEnemyShip(scaleHolder, shootInfo, cannonSettings,
					delegate(CannonShooting.CannonHitResult result) { OnCannonballReachedEndOfPath(result); });
			}
			else if (cannonSettings.GetCannonType() == "MachineGun")
			{
				sounds.OnMachineGunWindUpStart(transform);
				// Update counts this down, and IsWindingUpMachineGun reports it while it is above
				// zero.
				windingUpMachineGunTimeLeft = settings.machineGunWindUpTime;

				StartCoroutine(CannonShooting.ShootMachineGunTowardsEnemyShip(scaleHolder, aimInfo, shootInfo, cannonSettings, cannonAnimator, true,
					delegate(CannonShooting.CannonHitResult result) { OnCannonballReachedEndOfPath(result); }));
			}
			else
			{
				CannonShooting.Shoot(aimInfo, shootInfo, cannonSettings, isPlayer: true,
					delegate(CannonShooting.CannonHitResult result) { OnCannonballReachedEndOfPath(result); });

				// The bait shot is fired like a normal cannonball; the sea monster coordinator is
				// told only if one exists.
				if (cannonSettings.GetCannonType() == "Bait") { 

					SpellSpawnSeaMonsterCoordinator c = EvbeDex.SingletonBehavior<SpellSpawnSeaMonsterCoordinator>.GetInstance();
					if (c != null) {
						c.OnBaitShot ();
					}
				}
			}
		}

		/// <summary>
		/// Called when a shot ends, with a hit or a miss. Scrap hits use the global scrap damage
		/// settings, other hits use this cannon's GetDamage, and both are scaled by the hit's
		/// damage multiplier after the session's CannonDamageMul modifiers.
		/// </summary>
		public void OnCannonballReachedEndOfPath(CannonShooting.CannonHitResult result)
		{

			// Results that arrive outside battle are ignored. The exception is Fire or Mortar
			// shots at an enemy with gas, which still go through so the gas combo can trigger.
			if (!ShipViewMode.IsInBattle() && !(EvbeDex.SingleInstanceBehavior<EnemyShip>.Instance.hasGas && (cannonSettings.GetCannonType() == "Fire" || cannonSettings.GetCannonType() == "Mortar")))
			{
				return;
			}

			if (result.isHit)
			{

				if (result.usesScrapAmmo)
				{
					CreateExplosion(result.hitPosition);

					float addDamageMultiplier = result.damageMultiplier;
					addDamageMultiplier = GameData.session.CalcModiferMul(addDamageMultiplier, TetraModifier.ModifierType.CannonDamageMul);
					var hitPercent = Mathf.Clamp01(result.hitPercent);
					// Scrap damage is (static + dynamic * hitPercent) * tweak * multiplier. For
					// example, with static 10, dynamic 20, hitPercent 0.5, tweak 1 and multiplier
					// 1, the damage is 20.
					float damage =
						(settings.scrapCannonballStaticDamage + settings.scrapCannonballDynamicDamage * hitPercent)
						* settings.tweakMaster_playerCannonDamage
						* addDamageMultiplier;

					EvbeDex.SingleInstanceBehavior<EnemyShip>.Instance.ApplyDamage(damage, false);
					EvbeDex.SingleInstanceBehavior<HitDamageGUI>.Instance.DisplayDamage(damage, hitPercent);

					EvbeDex.SingleInstanceBehavior<EnemyShip>.Instance.animator.SetBool("ShipSmallHit", true);

				}
				else
				{

					// Shotguns skip the single explosion; their extra explosions are spawned
					// further down.
					if (cannonSettings.GetCannonType() != "Shotgun")
					{
						CreateExplosion(result.hitPosition);
					}

					string dmgDisplay = "<color=red>" + GetDamage(result.hitPercent) + " Apply damage: " + (GetDamage(result.hitPercent) * result.damageMultiplier).ToString("#0.##%") + ", hit: " + result.hitPercent.ToString("#0.##%") + " Enemy hp: {0}</color>";

					float addDamageMultiplier = result.damageMultiplier;
					addDamageMultiplier = GameData.session.CalcModiferMul(addDamageMultiplier, TetraModifier.ModifierType.CannonDamageMul);

					float dmg = GetDamage(result.hitPercent) * addDamageMultiplier;
					EvbeDex.SingleInstanceBehavior<EnemyShip>.Instance.ApplyDamage(dmg, false);
					dmgDisplay = string.Format(dmgDisplay, EvbeDex.SingleInstanceBehavior<EnemyShip>.Instance.GetHealth().ToString("#0.##%"));
					EvbeDex.SingleInstanceBehavior<HitDamageGUI>.Instance.DisplayDamage(dmg, result.hitPercent);

					EvbeDex.SingleInstanceBehavior<EnemyShip>.Instance.animator.SetBool("ShipSmallHit", true);

					// Without gas, Fire and Mortar hits set the enemy on fire. With gas, the same
					// hit triggers the gas combo explosion instead.
					if (!EvbeDex.SingleInstanceBehavior<EnemyShip>.Instance.hasGas)
					{

						if (cannonSettings.GetCannonType() == "Fire" || cannonSettings.GetCannonType() == "Mortar")
						{
							float scale = 1;

							Transform parent = ShipViewGameObjects.Instance.EnemyShip.transform;

							GameObject gO = GameObject.Instantiate(prefabs.fireCannonFireEffect, result.hitPosition, Quaternion.identity, parent);
							var timeToLive = gO.AddComponent<TimeToLive>();

							gO.transform.position = result.hitPosition;
							gO.transform.localScale = new Vector3(1f, 1f, 1f) * scale;
							// The ship stays on fire for as long as the spawned effect's
							// TimeToLive.
							EvbeDex.SingleInstanceBehavior<EnemyShip>.Instance.SetOnfire(timeToLive.timeToLive);
						}
					}

					if (EvbeDex.SingleInstanceBehavior<EnemyShip>.Instance.hasGas)
					{
						if (cannonSettings.GetCannonType() == "Fire" || cannonSettings.GetCannonType() == "Mortar")
						{
							EvbeDex.SingletonBehavior<SpellGasCloudCoordinator>.Instance.OnGasFireComboExplosion();
						}
					}

					if (cannonSettings.GetCannonType() == "SailSlasher")
					{
						EvbeDex.SingleInstanceBehavior<EnemyShipManeuverability>.Instance.InflictImpairmentOnManeuvering(settings.sailSlasherEffectValue);
					}

					if (cannonSettings.GetCannonType() == "Shotgun")
					{
						// The number of extra explosions is truncated from the setting times
						// hitPercent. With 6 and a hitPercent of 0.5 that gives 3; a weak hit can
						// give 0.
						var numExtraExplosions = (int) (settings.shotgunNumberOfExplosionsOnCriticalHit * result.hitPercent);
						for (int i = 0; i < numExtraExplosions; i++)
						{
							var ivector = UnityEngine.Random.insideUnitCircle;
							// A negative y is moved up by 1, so every offset has y of 0 or more
							// and the explosions sit at or above the hit point.
							if (ivector.y < 0f)
							{
								ivector.y += 1f;
							}
							Vector3 hitPosition = result.hitPosition + new Vector3(ivector.x, ivector.y, 0);
							GameObject gO = objectPool.BorrowObjectOfType(prefabs.shotgunExplosion);
							if (gO != null)
							{
								ParticleSystem ps = gO.GetComponentsInChildren<ParticleSystem>()[0];
								gO.transform.position = hitPosition;
								sounds.OnHitEnemyShip(gO.transform, cannonSettings.soundId);
								EvbeDex.Find.ComponentOrCreate<TimeToPool>(gO).timeToPool = ps.main.duration; // There might be better place to hook up the ParticleSystemStopped message.
							}
						}
					}
				}
			}
			else
			{
				// A miss makes a water splash and reports 0 damage to the damage display.
				CreateSplash(result.hitPosition);
				EvbeDex.SingleInstanceBehavior<HitDamageGUI>.Instance.DisplayDamage(0, result.hitPercent);
			}
		}

		public void CreateExplosion(Vector3 position)
		{
			GameObject enemyShipExplosionPrefab = prefabs.enemyShipExplosion;

			if (cannonSettings.GetCannonType () == "Bait") {
				enemyShipExplosionPrefab = prefabs.baitCannonHit;
			} 

			
			// If the pool returns no object, no explosion or sound is produced. A borrowed object
			// goes back to the pool after a fixed 4 seconds.
			GameObject go = objectPool.BorrowObjectOfType(enemyShipExplosionPrefab);
			if (go != null)
			{
				go.transform.position = position;
				sounds.OnHitEnemyShip(go.transform, cannonSettings.soundId);
				EvbeDex.Find.ComponentOrCreate<TimeToPool>(go).timeToPool = 4f; // There might be better place to hook up the ParticleSystemStopped message.
			}
		}

		public void CreateSplash(Vector3 position)
		{
			GameObject splashGO = objectPool.BorrowObjectOfType(prefabs.cannonballHitWaterSplash);
			if (splashGO != null)
			{
				// The first particle system's duration decides how long the splash stays out of
				// the pool.
				ParticleSystem ps = splashGO.GetComponentsInChildren<ParticleSystem>()[0];

				splashGO.transform.position = position;
				sounds.OnCannonballHitsWater(splashGO.transform, cannonSettings.soundId);
				EvbeDex.Find.ComponentOrCreate<TimeToPool>(splashGO).timeToPool = ps.main.duration; // There might be better place to hook up the ParticleSystemStopped message.
			}
		}

		public void SetAimTargetPosition(Transform aimTarget)
		{
			aimTargetTransform = aimTarget;
		}

		/// <summary>
		/// The arc is drawn only when this is called, not every frame, so it reflects the target
		/// position at that moment.
		/// </summary>
		public void SetPlayerIsAiming(bool flag)
		{
			isAiming = flag;

			if (ShouldDisplayArc && aimTargetTransform != null)
			{
				DrawArc();
			}
		}

		private void DrawArc()
		{
			// Shotguns have no line renderer, so they get no arc.
			if (cannonSettings.GetCannonType() != "Shotgun")
			{
				int nPoints = 10;
				lr.positionCount = nPoints;

				for (int i = 0; i < nPoints; i++)
				{
					// t runs from 0 to 0.4 in 9 equal steps of about 0.044, so only the first 40%
					// of the trajectory parameter is drawn.
					float t = (i) / (nPoints - 1.0f);
					t *= 0.4f;

					Vector3 point = CannonShooting.GetPointOnTrajectory(t, GetCannonballSpawnPoint(), cannonSettings.arcMultiplier, aimTargetTransform.position, cannonSettings.GetCannonType());
					lr.SetPosition(i, point);
				}
			}
		}

		/// <summary>
		/// Out-of-range hit percents are clamped first. With staticDamage 5, dynamicDamage 15 and
		/// percent 1.2 (clamped to 1), the result is 20 times the tweak factor.
		/// </summary>
		public float GetDamage(float percent01)
		{
			percent01 = Mathf.Clamp01(percent01);
			return (cannonSettings.staticDamage + cannonSettings.dynamicDamage * percent01) * settings.tweakMaster_playerCannonDamage;
		}

		public bool IsWindingUpMachineGun()
		{
			return windingUpMachineGunTimeLeft > 0f;
		}
	}
}
