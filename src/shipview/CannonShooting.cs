/*
 * Scores how well a shot is aimed, works out its path, and animates projectiles for several weapon
 * kinds, reporting each outcome through a CannonHitResult callback. GetCannonAimInfo rates the aim
 * ring's distance from the enemy, and GetShootInfoForCannon raycasts toward the ring to fix the
 * hit point. Shoot, ShootMortar, ShootShotgunTowardsEnemyShip or ShootMachineGunTowardsEnemyShip
 * then fire. Tweens move pooled Cannonball objects along curves from ShipViewSettings; a
 * Cannonball's trigger-set hit flag can end a flight early, otherwise the end of the tween reports
 * the precomputed outcome.
 */
using System;
using System.Collections;
using EvbeDex;
using UnityEngine;

namespace shipview
{
	public static class CannonShooting
	{
		/// <summary>
		/// Outcome category handed to callbacks; GetHitType maps Cannonball.HitType onto it, with
		/// Water meaning no collision.
		/// </summary>
		public enum CannonHitType
		{
			Invalid,
			Hull,
			Water,
			Sails,
			Shield,
			Deck
		}

		/// <summary>
		/// One shot's data. The hit point is stored local to targetTransform so the destination
		/// follows the ship while the projectile flies.
		/// </summary>
		public struct CannonShootInfo
		{
			public Vector3 from;
			public Vector3 targetHitLocal;
			public Transform targetTransform;
			public Vector3 aimCoords;

			public bool isHit;
			public bool raycastMissed;

			public float distance;
			public float arcMultiplier;
			public float damageMultiplier;
			public bool usesScrapAmmo;

			public Vector3 GetTargetHitWorld()
			{
				// Without a raycast hit there is no local point, so the aim ring's world position
				// becomes the destination.
				if (raycastMissed)
					return aimCoords; 
				return targetTransform.TransformPoint(targetHitLocal);
			}
		}

		public struct CannonAimInfo
		{
			public bool isHit;
			public bool isCritical;
			public float hitPercent;
		}

		public struct CannonHitResult
		{
			public Vector3 hitPosition;
			public CannonHitType hitType;
			public bool isHit;
			public float hitPercent;
			public float damageMultiplier;
			public bool usesScrapAmmo;
		}

		/// <summary>
		/// Compares aim ring and ship on the horizontal plane only. Inside the crit radius the
		/// score is 1; beyond it the score falls linearly to 0 at a fixed radius of 1.2. Example:
		/// distance 0.6 outside the crit radius gives distancePercent 0.5, hitPercent 0.5 and isHit
		/// true; distance 1.5 gives hitPercent -0.25 and isHit false.
		/// </summary>
		public static CannonAimInfo GetCannonAimInfo(Transform enemyShip, Transform aimRing)
		{
			var isCritical = false;
			var aimPoint = aimRing.position;
			var targetPoint = enemyShip.position;
			aimPoint.y = targetPoint.y = 0;
			var distance = Vector3.Distance(aimPoint, targetPoint);

			// If close enough
			var hitSizeFromCenter = 1.2f;
			var critSizeFromCenter = ShipViewSettings.Instance.critRadiusFromCenterAim;
			var distancePercent = distance / hitSizeFromCenter;
			if (distance <= critSizeFromCenter) {
				isCritical = true;
			}
			else {
				isCritical = false;
			}

			return new CannonAimInfo {
				isCritical = isCritical,
				hitPercent = isCritical ? 1 : 1 - distancePercent,
				isHit = distancePercent < 1
			};
		}

		/// <summary>
		/// Gets shoot info towards the aim ring. Can also generate a miss
		/// </summary>
		public static CannonShootInfo GetShootInfoForCannon (
			CannonAimInfo hitInfo, 
			Vector3 cannonballSpawnPos, 
			float arcMultiplier, 
			Transform enemyShip,
			Transform aimRing,
			Transform scaleHolder,
			float damageMultiplier,
			bool usesScrapAmmo
		) {
			var spawnCannonMuzzle = cannonballSpawnPos;
			var shootDirection = aimRing.position - spawnCannonMuzzle;
			// A predicted hit tilts the ray two units upward along the scale holder's up axis
			// before raycasting.
			if (hitInfo.isHit) {
				var up = scaleHolder.TransformDirection(Vector3.up);
				shootDirection += up * 2f;
			}
			var shootMagnitude = shootDirection.magnitude;
			var shootDirNormalized = shootDirection / shootMagnitude;
			// Shifting 1 by the layer index builds a mask for the Enemy layer alone, so the ray
			// ignores everything else.
			var layerMaskIndex = 1 << LayerMask.NameToLayer("Enemy");
			Physics.Raycast(new Ray(spawnCannonMuzzle, shootDirNormalized), out var result, shootMagnitude, layerMaskIndex);

			var info = new CannonShootInfo {
				from = spawnCannonMuzzle,
				isHit = hitInfo.isHit,
				aimCoords = aimRing.position,
				targetTransform = enemyShip,
				damageMultiplier = damageMultiplier,
				usesScrapAmmo = usesScrapAmmo
			};
			
			// A ray that meets no collider turns even a well-aimed shot into a miss that lands on
			// the aim ring.
			if (result.collider == null) {
				info.raycastMissed = true;
				info.isHit = false;
			}

			// Stored relative to the enemy ship so the projectile tracks it if the ship moves
			// during flight.
			if (info.isHit)
				info.targetHitLocal = enemyShip.InverseTransformPoint(result.point);

			// Measured once here; it scales the arc height and sets the flight time in Shoot.
			info.distance = Vector3.Distance(spawnCannonMuzzle, info.GetTargetHitWorld());
			info.arcMultiplier = arcMultiplier;
			return info;
		}

		/// <summary>
		/// Takes a raw start and target and derives the distance from them; the argument order of
		/// arcMultiplier and target differs from the private overload it forwards to.
		/// </summary>
		public static Vector3 GetPointOnTrajectory (float delta, Vector3 spawnCannonballPos, float arcMultiplier, Vector3 target, string cannonType) {
			var distance = Vector3.Distance(spawnCannonballPos, target);
			return GetPointOnTrajectory(delta, spawnCannonballPos, target, arcMultiplier, distance, cannonType);
		}

		/// <summary>
		/// Uses the cached distance while the end point is recomputed on every call, so a moving
		/// target bends the path without changing the arc height.
		/// </summary>
		private static Vector3 GetPointOnTrajectory (float delta, CannonShootInfo info, string cannonType) {
			return GetPointOnTrajectory(delta, info.from, info.GetTargetHitWorld(), info.arcMultiplier, info.distance, cannonType);
		}

		/// <summary>
		/// The point is a straight lerp from start to end plus a vertical lift of curve(delta) *
		/// arcMultiplier * distance. Example: curve value 0.25 at delta 0.5, arc 0.4 and distance
		/// 10 lift the midpoint by 1. The machine-gun curve replaces the default only when the type
		/// string is MachineGun.
		/// </summary>
		private static Vector3 GetPointOnTrajectory (
			float delta, 
			Vector3 start, 
			Vector3 end, 
			float arcMultiplier, 
			float distance,
			string cannonType
		) {
			var settings = ShipViewSettings.Instance;
			var curve = settings.cannonballCurve;
			if (cannonType == "MachineGun") {
				curve = settings.machineGunCannonballCurve;
			}
			var point = Vector3.Lerp(start, end, delta);
			point.y += curve.Evaluate(delta) * arcMultiplier * distance;
			return point;
		}

		/// <summary>
		/// Speed grows with distance, so flight time grows less than linearly. Example: speed 10,
		/// multiplier 0.1 and distance 20 give velocity 30 and a duration of about 0.67 seconds.
		/// </summary>
		public static void Shoot (
			CannonAimInfo aimInfo, 
			CannonShootInfo shootInfo, 
			CannonDefinition cannonSettings, 
			bool isPlayer,
			Action<CannonHitResult> callback = null
		) {
			var settings = ShipViewSettings.Instance;
			var distance = shootInfo.distance;
			var velocity = cannonSettings.cannonballSpeed * (1 + settings.cannonballVelocityBasedOnDistanceMult * distance);
			var duration = distance / velocity;
			if (cannonSettings.aimTowardsSails) {
				// shootInfo is a struct passed by value, so raising the hit point by 20 affects
				// only this shot; the distance measured earlier is not updated.
				shootInfo.targetHitLocal.y += 20f;
			}
			ShootCannonball(cannonSettings.cannonballPrefab, shootInfo, aimInfo.hitPercent, isPlayer, duration, cannonSettings.cannonballScale, cannonSettings.GetCannonType(), callback);
		}

		public static void ShootCannonball(
			GameObject cannonballPrefab, 
			CannonShootInfo shootInfo,
			float hitPercent,
			bool isPlayer, 
			float duration,
			float cannonballScale,
			string cannonType,
			Action<CannonHitResult> callback
		) {
			// Scrap ammo replaces both the prefab and the scale.
			cannonballPrefab = shootInfo.usesScrapAmmo ? ShipViewPrefabs.Instance.cannonballScrap : cannonballPrefab;

			cannonballScale = shootInfo.usesScrapAmmo ? ShipViewSettings.Instance.scrapCannonballScale : cannonballScale;
			
			var shipTransform = ShipViewGameObjects.Instance.ScaleHolder.transform;

			var cannonball = SingletonBehavior<ObjectPoolManager>.Instance.BorrowObjectOfType(cannonballPrefab, shipTransform, false);
			// If the pool yields nothing, a bare GameObject takes its place so the tween still has
			// a target.
			if (cannonball == null)
				cannonball = new GameObject();

			var owner = isPlayer ? Cannonball.Owner.Player : Cannonball.Owner.Enemy;
			// Player shots shrink from full to half scale over the flight, and enemy shots grow
			// from half to full.
			var initialScale = isPlayer
				? cannonballScale
				: cannonballScale * 0.5f;

			var finalScale = isPlayer
				? cannonballScale * 0.5f
				: cannonballScale;

			var cb = cannonball.ComponentOrCreate<Cannonball>().Initiate(owner, shootInfo.from, initialScale);
			// Each tween step moves t from 0 to 1 over the duration and re-evaluates the
			// trajectory.
			LeanTween.value(cannonball, 0, 1, duration).setOnUpdate((float t) => {
				var position = GetPointOnTrajectory(t, shootInfo, cannonType);
				cannonball.transform.position = position;
				cannonball.transform.localScale = Vector3.one * Mathf.Lerp(initialScale, finalScale, t);
				// A trigger hit before the end reports the collision at the current position, with
				// a shield counting as not hit. It then cancels the tween so the completion
				// handler doesn't report a second time, and pools the object.
				if (cb.hit && t < 1) {
					if (callback != null) {
						var cannonHitResult = new CannonHitResult {
							isHit = cb.hitObjectType != Cannonball.HitType.Shield,
							hitPercent = hitPercent,
							hitPosition = position,
							hitType = GetHitType(cb),
							damageMultiplier = shootInfo.damageMultiplier,
							usesScrapAmmo = shootInfo.usesScrapAmmo,
						};
						callback(cannonHitResult); // if not hit, shot is a miss
					}
					LeanTween.cancel(cannonball);
					SingletonBehavior<ObjectPoolManager>.Instance.ReturnObject(cannonball);
				}
			}).setOnComplete(() => {
				// Reached the end with no trigger hit, so the result falls back to the precomputed
				// isHit: Hull for a hit, Water otherwise, at the target point.
				if (callback != null) {
					var cannonHitResult = new CannonHitResult {
						isHit = shootInfo.isHit,
						hitPercent = hitPercent,
						hitPosition = shootInfo.GetTargetHitWorld(),
						hitType = shootInfo.isHit ? CannonHitType.Hull : CannonHitType.Water,
						damageMultiplier = shootInfo.damageMultiplier,
						usesScrapAmmo = shootInfo.usesScrapAmmo,
					};
					callback(cannonHitResult); // If not hit, shot is a miss
				}
				SingletonBehavior<ObjectPoolManager>.Instance.ReturnObject(cannonball);
			});
		}

		/// <summary>
		/// Flies one shell over the first half of the trajectory (t from 0 to 0.5 in half the
		/// flight time), shrinking it to half scale. It then pools the shell and bursts it into
		/// fireworks particles at the apex.
		/// </summary>
		public static void ShootMortar (
			Transform parent,
			Transform from,
			CannonShootInfo shootInfo,
			CannonAimInfo aimInfo,
			CannonDefinition cannonSettings,
			bool isPlayer,
			Action<CannonHitResult> callback = null
		) {
			var prefab = shootInfo.usesScrapAmmo ? ShipViewPrefabs.Instance.cannonballScrap : cannonSettings.cannonballPrefab;
			var settings = ShipViewSettings.Instance;
			var cannonballScale = shootInfo.usesScrapAmmo ? settings.scrapCannonballScale : cannonSettings.cannonballScale;

			// Create initial
			var cannonball = SingletonBehavior<ObjectPoolManager>.Instance.BorrowObjectOfType(prefab, parent, false);
			if (cannonball == null)
				cannonball = new GameObject();

			// Shoot initial
			var distance = shootInfo.distance;
			var velocity = cannonSettings.cannonballSpeed * (1 + settings.cannonballVelocityBasedOnDistanceMult * distance);
			var duration = distance / velocity;
			var owner = isPlayer ? Cannonball.Owner.Player : Cannonball.Owner.Enemy;
			var cb = cannonball.ComponentOrCreate<Cannonball>().Initiate(owner, from.position, cannonballScale);
			// The shell itself never counts as a hit; the particles spawned afterwards decide each
			// hit.
			shootInfo.isHit = false;
			
			SingleInstanceBehavior<ShipViewSounds>.Instance.OnEnemyCannonballSpawned(cannonball.transform);
			LeanTween.value(cannonball, 0, 0.5f, duration / 2).setOnUpdate((float t) => {
				var position = GetPointOnTrajectory(t, shootInfo, cannonSettings.GetCannonType());
				cannonball.transform.position = position;
				cannonball.transform.localScale = Vector3.one * cannonballScale * Mathf.Lerp(1, 0.5f, t);
			}).setOnComplete(() => {
				// Generate target for particles spawn to be
				var targetE0PointForParticleSpawns = GetPointOnTrajectory(0.5f, shootInfo, cannonSettings.GetCannonType());


				// Return Initial Mortar graphic to be shown below
				SingletonBehavior<ObjectPoolManager>.Instance.ReturnObject(cannonball);

				// Shoot fireworks particles
				SpawnMortarFireWorks(parent, targetE0PointForParticleSpawns, shootInfo, aimInfo, cannonSettings, duration, isPlayer, callback);
			});
		}

		/// <summary>
		/// Continues a mortar from the apex as separate particles, each flying t from 0.5 to 1 with
		/// its own sideways spread. Each particle reports through the callback on its own, so one
		/// mortar can produce several results. Scrap ammo sends a single scrap projectile with no
		/// glow and no spread.
		/// </summary>
		public static void SpawnMortarFireWorks (
			Transform parent,
			Vector3 from,
			CannonShootInfo shootInfo,
			CannonAimInfo aimInfo,
			CannonDefinition cannonSettings,
			float duration,
			bool isPlayer,
			Action<CannonHitResult> callback = null
		) {
			var shipViewPrefabs = ShipViewPrefabs.Instance;
			var settings = ShipViewSettings.Instance;
			// Saved before any per-particle retargeting so that water landings keep the original
			// aim height.
			var originalAimCoords = shootInfo.aimCoords;
			var objectPool = SingletonBehavior<ObjectPoolManager>.Instance;
			
			if (!shootInfo.usesScrapAmmo) {
				// Spawn initial glow
				var mortarGlow = objectPool.BorrowObjectOfType(shipViewPrefabs.mortarClusterGlowFX, parent, false);
				if (mortarGlow != null) {
					var animationGlow = mortarGlow.ComponentOnChild<ParticleSystem>("Glow");
					mortarGlow.transform.position = from;
					mortarGlow.ComponentOrCreate<TimeToPool>().timeToPool = animationGlow.main.duration;
				}
				
			}
			var prefab = shootInfo.usesScrapAmmo ? shipViewPrefabs.cannonballScrap : shipViewPrefabs.mortarFireParticle;

			for (var i = 0; i < (shootInfo.usesScrapAmmo ? 1 : settings.mortarNumberOfFireParticles); ++i) {
				var fireworksParticle = objectPool.BorrowObjectOfType(prefab, parent, false);
				if (fireworksParticle == null)
					fireworksParticle = new GameObject();

				var owner = isPlayer ? Cannonball.Owner.Player : Cannonball.Owner.Enemy;
				var cb = fireworksParticle.ComponentOrCreate<Cannonball>();
				cb.Initiate(owner, from, 1);

				// Position offset
				var angleRad = UnityEngine.Random.Range(0, Mathf.PI * 2);
				var radius = settings.mortarSpreadCurve.Evaluate(UnityEngine.Random.value) * 2;
				var x = Mathf.Cos(angleRad) * radius;
				var z = Mathf.Sin(angleRad) * radius;
				var offset = new Vector3(x, 0, z);

				// Each particle gets its own struct copy, declared inside the loop, so room
				// retargeting and the captured lambdas don't leak between particles.
				var instanceShootInfo = shootInfo;

				// Find room to extra hit if thismortar particle lands on an enemy
				var thisParticleShouldHitARoom = !isPlayer && i < settings.mortarNumberOfPlayerRoomsAlwaysHit;
				if (thisParticleShouldHitARoom) {
					var roomNumber = SingleInstanceBehavior<Ship>.Instance.FindTargetRoomIDForCannonball();
					var room = SingleInstanceBehavior<Ship>.Instance.GetTransformOfRoomNumber(roomNumber);
					instanceShootInfo.aimCoords = room.position;
					instanceShootInfo.targetTransform = room;
				}



				// Later particles fly slightly longer: particle i takes duration/2 + 0.1 * i
				// seconds, so i = 2 adds 0.2 seconds.
				LeanTween.value(fireworksParticle, 0.5f, 1, duration / 2 + i * 0.1f).setOnUpdate((float t) => {

					var position = GetPointOnTrajectory(t, instanceShootInfo, cannonSettings.GetCannonType());

					if (!thisParticleShouldHitARoom && !instanceShootInfo.usesScrapAmmo) {
						// Maps t in 0.5..1 onto 0..1 for the spread curve, so the spread starts at
						// burst and ends at landing.
						var u = (t - 0.5f) * 2;
						var radiusMultiplier = settings.mortarParticleCurve.Evaluate(u);
						position += offset * radiusMultiplier;
					}
					fireworksParticle.transform.position = position;

					// The collider doesn't hit the water reliably, so we need to do a height raycast

					var t0 = t - 0.1f; // Delay other raycast slightly
					// A point 0.1 earlier on the same path gives the direction of travel for the
					// confirming ray.
					var posT0 = GetPointOnTrajectory(t0, instanceShootInfo, cannonSettings.GetCannonType());

					var u0 = (t0 - 0.5f) * 2;
					var radiusMultiplier0 = settings.mortarParticleCurve.Evaluate(u0);
					posT0 += offset * radiusMultiplier0;

					// Check upwards
					if (cb.hit && t < 1) {
						// After a trigger hit, a room-targeted particle that didn't strike a
						// shield keeps flying to its room. Other particles cast a 10-unit ray
						// along their travel against the opposing ship's layers, and only a ray
						// hit snaps, reports and pools them.
						if (thisParticleShouldHitARoom && cb.hitObjectType != Cannonball.HitType.Shield) {
							// Let the particle hit its target
						}
						else {
							var rayDirection = (position - posT0).normalized;
							var layerMaskIndex = isPlayer
								? 1 << LayerMask.NameToLayer("Enemy") // Player should hit enemy ship if above it
								: LayerMask.GetMask(
									"Player",
									"ShipRoom"
								); // Enemy should hit player ship or player ship room if above it
							var hit = Physics.Raycast(posT0, rayDirection, out var result, 10, layerMaskIndex);
							if (hit) {
								var hitPoint = result.point;
								cb.transform.position = hitPoint;
								OnMortarFireworksParticleHit(cb, aimInfo, instanceShootInfo, callback);
								objectPool.ReturnObject(fireworksParticle);
							}
						}
					}
				}).setOnComplete(() => {
					// At landing, spread particles end at the full curve offset, while
					// room-targeted particles are forced to a Hull hit so they always report
					// damage. Particles with no hit are placed at the landing x and z at the
					// original aim height.
					var posT1 = GetPointOnTrajectory(1, instanceShootInfo, cannonSettings.GetCannonType());
					if (!thisParticleShouldHitARoom) {
						var u1 = (1 - 0.5f) * 2;
						var radiusMultiplier1 = settings.mortarParticleCurve.Evaluate(u1);
						posT1 += offset * radiusMultiplier1;
					}
					else {
						cb.hit = true;
						cb.hitObjectType = Cannonball.HitType.Hull;
					}

					// Not reset by collider, has to be positioned manually
					if (!cb.hit) {
						cb.transform.position = new Vector3(posT1.x, originalAimCoords.y, posT1.z);
					}

					OnMortarFireworksParticleHit(cb, aimInfo, instanceShootInfo, callback);
					objectPool.ReturnObject(fireworksParticle);
				});
			}
		}

		private static void OnMortarFireworksParticleHit (
			Cannonball cannonball,
			CannonAimInfo aimInfo,
			CannonShootInfo shootInfo,
			Action<CannonHitResult> callback)
		{
			// A shield, or no trigger hit at all, counts as a miss; hitPercent comes from the
			// shared aim, so all particles of one mortar carry the same value.
			if (callback != null) {
				var cht = new CannonHitResult {
					isHit = cannonball.hit && cannonball.hitObjectType != Cannonball.HitType.Shield,
					hitPosition = cannonball.transform.position,
					hitPercent = aimInfo.hitPercent,
					hitType = GetHitType(cannonball),
					damageMultiplier = shootInfo.damageMultiplier,
					usesScrapAmmo = shootInfo.usesScrapAmmo,
				};
				callback(cht);
			}
			// Stop last wave to avoid it sending multiple callbacks
			LeanTween.cancel(cannonball.gameObject);
		}
		
		private static CannonHitType GetHitType(Cannonball cannonball)
		{
			if (!cannonball.hit)
				return CannonHitType.Water; // Always water for now...

			// A hit flagged with HitType.None or any unlisted value throws.
			switch (cannonball.hitObjectType) {
				case Cannonball.HitType.Hull:
					return CannonHitType.Hull;
				case Cannonball.HitType.Sails:
					return CannonHitType.Sails;
				case Cannonball.HitType.Shield:
					return CannonHitType.Shield;
				case Cannonball.HitType.Deck:
					return CannonHitType.Deck;
				default:
					throw new Exception("Invalid hit type on cannonball " + cannonball);
			}
		}

		/// <summary>
		/// Shotgun hit is resolved against the targeted ship and reported after a short delay
		/// </summary>
		public static void ShootShotgunTowardsEnemyShip (
			Transform parent,
			CannonShootInfo shootInfo,
			CannonDefinition cannonSettings,
			Action<CannonHitResult> callback = null
		) {
			// Scrap ammo skips the cone test and fires an ordinary projectile as a player shot
			// with hitPercent 1, using the same distance-based speed as Shoot.
			if (shootInfo.usesScrapAmmo) {
				var scrapSettings = ShipViewSettings.Instance;
				var distance = shootInfo.distance; 
				var velocity = cannonSettings.cannonballSpeed * (1 + scrapSettings.cannonballVelocityBasedOnDistanceMult * distance);
				var duration = distance / velocity;
				ShootCannonball(null, shootInfo, 1f, true, duration, scrapSettings.scrapCannonballScale, "regular", callback);
				return;
			}
			
			if (cannonSettings.optionalCannonMuzzle != null)
			{
				var cannonMuzzle = SingletonBehavior<ObjectPoolManager>.Instance.BorrowObjectOfType(cannonSettings.optionalCannonMuzzle, parent, false);
				if (cannonMuzzle != null) {
					cannonMuzzle.transform.position = shootInfo.from;
					var muzzleAnimation = cannonMuzzle.GetComponentsInChildren<ParticleSystem>()[0];
					// The muzzle effect goes back to the pool once its first child particle
					// system's duration has passed.
					cannonMuzzle.ComponentOrCreate<TimeToPool>().timeToPool = muzzleAnimation.main.duration;
				}
			}

			var isHit = false;

			// The spawn point is converted into parent space so it can be compared with the
			// target's localPosition.
			var spawnPointInParentSpace = parent.InverseTransformPoint(shootInfo.from);
			
			var targetPoint = shootInfo.targetTransform.localPosition;

			var forward = Vector3.forward;
			var settings = ShipViewSettings.Instance;
			// Rays at plus and minus shotgunDegreesFromCenterThatCountAsHit around forward bound a
			// cone, and a target hits when its x lies between them at its z. Example: 30 degrees,
			// spawn at the origin, target z 10 give sideDir (0.5, 0, 0.866), bounds of about
			// ±5.77, so a target at x 4 is hit.
			var sideDir = Quaternion.Euler(0, settings.shotgunDegreesFromCenterThatCountAsHit, 0) * forward;
			var sideDirNeg = Quaternion.Euler(0, -settings.shotgunDegreesFromCenterThatCountAsHit, 0) * forward;

			Debug.DrawRay(shootInfo.from, sideDir * 5, Color.cyan, 3);
			Debug.DrawRay(shootInfo.from, sideDirNeg * 5, Color.green, 3);

			var zDistanceToTarget = Mathf.Abs(spawnPointInParentSpace.z - targetPoint.z);
			// Beyond this z distance the shotgun always misses.
			var tooFar = zDistanceToTarget > settings.shotgunCanOnlyHitWithinWorldSpaceDistance;
			if (!tooFar) {
				// Get x that is end of line
				var x = sideDir.x * (targetPoint.z - spawnPointInParentSpace.z) / sideDir.z + spawnPointInParentSpace.x;
				var xNeg = sideDirNeg.x * (targetPoint.z - spawnPointInParentSpace.z) / sideDirNeg.z + spawnPointInParentSpace.x;

				if (targetPoint.x <= x && targetPoint.x >= xNeg) {
					isHit = true;
				}
			}

			if (callback != null) {
				var critDistance = (ShipViewSettings.Instance.critDistanceShotgun);
				// Normalizes the z distance between enemyShipDistanceMin and the shotgun range.
				// Example: min 5, range 15 and distance 9 give 0.4, so hitPercent is 0.6 unless
				// critDistanceShotgun is 0.4 or more, in which case it is 1.
				var shotGunHitDistance = (zDistanceToTarget - settings.enemyShipDistanceMin) / 
                                          (settings.shotgunCanOnlyHitWithinWorldSpaceDistance - settings.enemyShipDistanceMin);

				var shotgunHitPosition = shootInfo.targetTransform.position;
				// For a hit, a ray toward the target on the Enemy layer refines the reported
				// position; otherwise the target's origin is used.
				if (isHit)
				{
					var layerMaskIndex = 1 << LayerMask.NameToLayer("Enemy");
					var direction = shootInfo.targetTransform.position - shootInfo.from;
					if (Physics.Raycast(new Ray(shootInfo.from, direction), out var rayCastResult, direction.magnitude, layerMaskIndex))
					{
						shotgunHitPosition = rayCastResult.point;
					}
				}

				// The hit type is Hull whatever isHit says.
				var cannonResult = new CannonHitResult {
					isHit = isHit,
					hitPosition = shotgunHitPosition,
					hitPercent = shotGunHitDistance <= critDistance ? 1 : 1 - shotGunHitDistance,
					hitType = CannonHitType.Hull,
					damageMultiplier = shootInfo.damageMultiplier,
					usesScrapAmmo = shootInfo.usesScrapAmmo,
				};
				// The result is computed now but delivered only after shotgunHitDelayTime.
				LeanTween.delayedCall(settings.shotgunHitDelayTime, () => {
					callback(cannonResult);
				});
			}
		}

		/// <summary>
		/// Coroutine that sets the shoot animation flag, waits out the wind-up, then fires
		/// machineGunNumOfCannonballs shots spaced by machineGunTimeBetweenShots. Each shot goes
		/// through Shoot toward a random point within machineGunMaxOffsetFromAim of the original
		/// target. The animator flag is not cleared here.
		/// </summary>
		public static IEnumerator ShootMachineGunTowardsEnemyShip (Transform parent, CannonAimInfo aimInfo, CannonShootInfo shootInfo, CannonDefinition cannonSettings, Animator animator, bool isPlayer, Action<CannonHitResult> callback = null) {
			var settings = ShipViewSettings.Instance;
			var sounds = SingleInstanceBehavior<ShipViewSounds>.Instance;
			
			animator.SetBool("CannonMachineGunShoot", true);
			yield return new WaitForSeconds(settings.machineGunWindUpTime);
			sounds.OnMachineGunWindUpStop(ShipViewGameObjects.Instance.PlayerShip.transform);
			
			var numOfCannonballs = settings.machineGunNumOfCannonballs;
			var timeBetweenShots = settings.machineGunTimeBetweenShots;
			
			var targetPoint = shootInfo.GetTargetHitWorld();

			for (var i = 0; i < numOfCannonballs; ++i) {
				var offset = UnityEngine.Random.insideUnitCircle * settings.machineGunMaxOffsetFromAim;
				// The circle offset goes into world x and y, so the spread lies in a vertical
				// plane.
				var newTarget = targetPoint + new Vector3(offset.x, offset.y, 0);
				// Both fields are updated because GetTargetHitWorld reads the local point unless
				// the raycast missed, in which case it reads aimCoords.
				shootInfo.targetHitLocal = shootInfo.targetTransform.InverseTransformPoint(newTarget);
				shootInfo.aimCoords = newTarget;
				sounds.OnFireCannon(ShipViewGameObjects.Instance.PlayerShip.transform, cannonSettings.soundId);
				Shoot(aimInfo, shootInfo, cannonSettings, isPlayer, callback);
				yield return new WaitForSeconds(timeBetweenShots);
			}
		}
	}
}
