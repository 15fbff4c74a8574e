/*
 * Fires the enemy ship's cannons at the player ship during battle. Each frame, UpdateDuringBattle
 * counts down the reload timer of every manned firepower room. Once a timer is below zero and the
 * cannons are in range, it starts a delayed coroutine and reloads the room at once. The coroutine
 * picks a random cannon, plays the muzzle flash and calls Shoot. Shoot rolls hit or miss against
 * the AI's accuracy, aims at a target room or a miss point, and hands a hit callback to the
 * CannonShooting routine chosen by cannon type; the callback turns the impact into a shield hit, a
 * water splash or a room hit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EvbeDex;
using shipview;
using UnityEngine;

namespace shipview
{
    public class EnemyCannons : MonoBehaviour
    {
        
        EnemyShipManeuverability shipManeuverability;
        EnemyShipSimulationAI shipSimulationAI;
        Ship playerShip;
        
        Transform[] cannonPositions;
        Transform[] missPositions;

        TetraMath.Random rng = new TetraMath.Random();

        /// <summary>
        /// Must run before UpdateDuringBattle. Only direct children of cannonTransformsParent
        /// become firing points, while the miss points come from GetComponentsInChildren, which
        /// also returns the MissTransforms object's own transform first.
        /// </summary>
        public void Initialize(EnemyShipManeuverability shipManeuverability, EnemyShipSimulationAI shipSimulationAI, Ship playerShip, Transform cannonTransformsParent)
        {
            this.shipManeuverability = shipManeuverability;
            this.shipSimulationAI = shipSimulationAI;
            this.playerShip = playerShip;
            cannonPositions = new Transform[cannonTransformsParent.childCount];
            for (int i = 0; i < cannonPositions.Length; i++)
            {
                cannonPositions[i] = cannonTransformsParent.GetChild(i);
            }

            GameObject missPoints = Find.ChildByName(this, "Ship/MissTransforms");
            missPositions = missPoints.GetComponentsInChildren<Transform>();
        }

        public void UpdateDuringBattle(float deltaTime)
        {
            bool enemyCannonsInRange = shipManeuverability.CalcEnemyCannonsInRange();
            
            var randomDelayMult = ShipViewSettings.Instance.shootRandomDelayMult ;
            for (int i = 0; i < shipSimulationAI.rooms.Count ; i++)
            {
                EnemyShipSimulationAI.RoomState room = shipSimulationAI.rooms[i];
                if (room.IsManned && room.type==EnemyShipSimulationAI.RoomType.FirepowerRoom)
                {                    
                    // The timer keeps running while out of range, so a room that loaded in the
                    // meantime fires as soon as the cannons are back in range.
                    room.timeLeftUntilLoaded -= deltaTime;
                    if (!enemyCannonsInRange)
                        continue;
                        
                    if (room.timeLeftUntilLoaded < 0)
                    {
                        // Random.value lies between 0 and 1, so the shot waits between 0 and
                        // shootRandomDelayMult seconds. Reloading immediately keeps the room from
                        // starting a second shot before this one fires.
                        StartCoroutine(ShootCannonsWithDelay(randomDelayMult * UnityEngine.Random.value, room.cannonSettings));
                        Reload(room);

                    }
                }
            }
        }

        private void Reload(EnemyShipSimulationAI.RoomState room)
        {
            // For example, a cooldown of 1 s and a reload of 3 s with a multiplier of 0.5 give 2
            // s; any overshoot below zero is discarded rather than carried over.
            room.timeLeftUntilLoaded = (room.cannonSettings.cooldownDuration + room.cannonSettings.reloadDuration) * room.cannonSettings.reloadMultiplier;
        }

        private IEnumerator ShootCannonsWithDelay(float delay, CannonDefinition cannonSettings)
        {
            yield return new WaitForSeconds(delay);
            // Random.Range with int bounds excludes the upper bound, so any index of the array can
            // be picked.
            Transform cannon = cannonPositions[UnityEngine.Random.Range(0, cannonPositions.Length)];

            ShipViewSounds.Instance.OnEnemyShipFireCannons(cannon, cannonSettings.soundId);
            GameObject cannonMuzzlePrefab = ShipViewPrefabs.Instance.cannonMuzzle;
            
            // If the pool has no muzzle flash to lend, the flash is skipped but the shot still
            // happens.
            GameObject particleObject = SingletonBehavior<ObjectPoolManager>.Instance.BorrowObjectOfType(cannonMuzzlePrefab, cannon);
            if (particleObject != null) {
                particleObject.transform.localScale = 0.05f * Vector3.one;
                TimeToPool timeToPool = Find.ComponentOrCreate<TimeToPool>(particleObject);
                timeToPool.timeToPool = 4.0f;
            }
            Shoot(cannon, cannonSettings);
        }

        void Shoot(Transform cannon, CannonDefinition cannonSettings) {
            ShipViewTracking.Instance.OnEnemyFiredCannon();
            ShipViewPrefabs prefabs = ShipViewPrefabs.Instance;
            ObjectPoolManager objectPool = SingletonBehavior<ObjectPoolManager>.Instance;
            Vector3 cannonballDestination = Vector3.zero;
            // Rand01 is compared with accuracy: with an accuracy of 0.7, a roll of 0.65 hits and a
            // roll of 0.8 misses.
            bool shouldHit = rng.Rand01() < shipSimulationAI.accuracy;

            int cannonballTargetRoomID = playerShip.FindTargetRoomIDForCannonball();
            Transform cannonballTargetTransform = playerShip.GetTransformOfRoomNumber(cannonballTargetRoomID);

            if (shouldHit) {
                cannonballDestination = cannonballTargetTransform.position;
            } else {
                cannonballDestination = DetermineAMissPosition();               
            }
            
            Vector3 tipOfCannonTransform = cannon.position;

            // Shield and water impacts never damage a room; every other hit type ends in
            // HandleRoomHit.
            Action<CannonShooting.CannonHitResult> cannonHitCallback = (CannonShooting.CannonHitResult result) =>
            {
                if (result.hitType == CannonShooting.CannonHitType.Shield) {
                    SpellPlayerShipShieldCoordinator.Instance.HitShield();
                    GameObject explosionParticleSystem = objectPool.BorrowObjectOfType(prefabs.explosionOnShield, ShipViewGameObjects.Instance.ScaleHolder.transform, true);
                    if (explosionParticleSystem == null) {
                        // An empty pool throws here, unlike the muzzle flash and the splash, which
                        // are skipped when the pool returns null.
                        throw new Exception("Explosion for shield could not be taken from object pool");
                    }
                    explosionParticleSystem.transform.position = result.hitPosition;
                    ShipViewSounds.Instance.OnEnemyCannonHitShield(explosionParticleSystem.transform);
                    TimeToPool timeToPool = Find.ComponentOrCreate<TimeToPool>(explosionParticleSystem);
                    timeToPool.timeToPool = 4.0f;
                } else if (result.hitType == CannonShooting.CannonHitType.Water) {
                    CreateSplash(result.hitPosition, cannonSettings.soundId);
                } else {

                    // A planned hit from a non-mortar cannon damages the room it was aimed at.
                    // Misses and all mortar shots instead damage the room nearest to where they
                    // actually landed.
                    bool shouldCalculateRoomHit = !shouldHit || cannonSettings.GetCannonType()=="Mortar";

                    if (shouldCalculateRoomHit)
                    {
                        bool onlyCheckDeckRooms = false;
                        // Deck impacts are matched only against deck rooms and only by horizontal
                        // distance. For example, a hit at x = 3 is nearer a room at x = 2 than one
                        // at x = 5, whatever their heights.
                        if (result.hitType == CannonShooting.CannonHitType.Deck)
                        {
                            onlyCheckDeckRooms = true;
                        }

                        // Room 0 is the fallback when no room passes the deck filter; otherwise
                        // every room, room 0 included, is checked against the deck filter.
                        int nearestRoomIndex = 0;
                        Transform nearestRoomTransform = playerShip.GetTransformOfRoomNumber(nearestRoomIndex);
                        // The starting distance is unbounded, so the first eligible room is
                        // always taken and later rooms are compared on the same scale.
                        float distance = float.MaxValue;
                        for (int i = 0; i < playerShip.rooms.Length; i++)
                        {
                            if (onlyCheckDeckRooms && !playerShip.rooms[i].settings.onDeck)
                            {
                                continue;
                            }
                            
                            var roomTransform = playerShip.GetTransformOfRoomNumber(i);
                            float nodeDist;
                            if (onlyCheckDeckRooms)
                            {
                                nodeDist = Mathf.Abs(result.hitPosition.x - roomTransform.position.x);
                            }
                            else
                            {
                                // Squared distance ranks rooms the same way as true distance,
                                // without a square root.
                                nodeDist = (result.hitPosition - roomTransform.position).sqrMagnitude;
                            }

                            if (nodeDist < distance)
                            {
                                distance = nodeDist;
                                nearestRoomTransform = roomTransform;
                                nearestRoomIndex = i;
                            }
                        }
                        
                        cannonballTargetRoomID = nearestRoomIndex;
                        cannonballTargetTransform = nearestRoomTransform;
                    }

                    playerShip.HandleRoomHit(cannonballTargetRoomID, cannonballTargetTransform, cannonSettings);
                }
            };
            
            // The aim info always reports a full critical hit; whether the ball actually hits is
            // carried by isHit in the shoot info.
            CannonShooting.CannonAimInfo cannonAimInfo = new CannonShooting.CannonAimInfo
            {
                isHit = true,
                isCritical = true,
                hitPercent = 1.0f
            };
            
            CannonShooting.CannonShootInfo beginShootInfo = new CannonShooting.CannonShootInfo {
                arcMultiplier = cannonSettings.arcMultiplier,
                distance = Vector3.Distance(tipOfCannonTransform, cannonballDestination),
                from = tipOfCannonTransform,
                aimCoords = cannonballDestination,
                raycastMissed = true,
                isHit = shouldHit,
                damageMultiplier = 1.0f,
                usesScrapAmmo = false
            };

            // Machine guns skip this second firing sound; every type has already played one at the
            // chosen cannon in ShootCannonsWithDelay.
            if (cannonSettings.GetCannonType() != "MachineGun") {
                ShipViewSounds.Instance.OnEnemyShipFireCannons(ShipViewGameObjects.Instance.EnemyShip.transform, cannonSettings.soundId);
            }
            
            // Cannon types are matched by name. Any type other than Mortar, Shotgun or MachineGun
            // uses the regular shot, and the machine gun runs as a coroutine on this component.
            if(cannonSettings.GetCannonType()=="Mortar")
            {
                CannonShooting.ShootMortar(base.transform, cannon, beginShootInfo, cannonAimInfo, cannonSettings, false, cannonHitCallback);
            }
            else if (cannonSettings.GetCannonType() == "Shotgun")
            {
                CannonShooting.ShootShotgunTowardsEnemyShip(transform, beginShootInfo, cannonSettings, cannonHitCallback);
            }
            else if(cannonSettings.GetCannonType() == "MachineGun")
            {
                StartCoroutine(CannonShooting.ShootMachineGunTowardsEnemyShip(this.transform, cannonAimInfo, beginShootInfo, cannonSettings, null, true, cannonHitCallback));
            }
            else
            {
                CannonShooting.Shoot(cannonAimInfo, beginShootInfo, cannonSettings, false, cannonHitCallback);
            }
        }

        /// <summary>
        /// The pooled splash must contain at least one ParticleSystem; the first one's main
        /// duration is used as its TimeToPool time.
        /// </summary>
        public void CreateSplash(Vector3 position, string soundId) {
            GameObject splashParticleObject = SingletonBehavior<ObjectPoolManager>.Instance.BorrowObjectOfType(ShipViewPrefabs.Instance.cannonballHitWaterSplash);
            if (splashParticleObject != null) {
                ParticleSystem particleSystem = splashParticleObject.GetComponentsInChildren<ParticleSystem>()[0];
                splashParticleObject.transform.position = position;
                ShipViewSounds.Instance.OnCannonballHitsWater(splashParticleObject.transform, soundId);
                TimeToPool timeToPool = Find.ComponentOrCreate<TimeToPool>(splashParticleObject);
                timeToPool.timeToPool = particleSystem.main.duration;
            }
        }
        
        
        /// <summary>
        /// Adding 1 skips index 0, which holds the MissTransforms object itself rather than one of
        /// its miss points.
        /// </summary>
        Vector3 DetermineAMissPosition() {
            var idx = rng.RandRange(missPositions.Length-2) + 1;
            
            return missPositions[idx].position;
        }

        /// <summary>
        /// Fires one regular shot immediately, bypassing the room timers and the range check.
        /// </summary>
        public void DebugShootRegularCannon()
        {
            StartCoroutine(ShootCannonsWithDelay(0.0f, ShipViewResourceManager.LoadCannonDefinition("Regular").GetComponent<CannonDefinition>()));
        }
        
        /// <summary>
        /// Same as DebugShootRegularCannon, but with the mortar definition.
        /// </summary>
        public void ShootMortarCannon()
        {
            StartCoroutine(ShootCannonsWithDelay(0.0f, ShipViewResourceManager.LoadCannonDefinition("Mortar").GetComponent<CannonDefinition>()));
        }
    }
}
