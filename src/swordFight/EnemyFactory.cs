/*
 * Builds the fight's runtime objects from prefabs: player and enemy bottles, rolling, stacked and
 * thrown barrels, runners and throwers. Every build creates the object through InstantiatePrefab
 * under one shared parent and deactivates it. It then attaches a HittableObject, sets its type and
 * which attackers may hit it, and wraps each child collider through
 * GetHittableCollidersInChildren. Finally it adds the behaviour components that point back at that
 * HittableObject. The stacked barrel is the one object placed, activated and marked as spawned
 * here; the others come back inactive for the caller to activate. A static counter, shared by all
 * factories, numbers every instance name.
 */
using UnityEngine;

namespace swordFight
{
    public class EnemyFactory
    {
        /// <summary>
        /// Static, so every EnemyFactory draws from the same sequence; the constructor resets it to
        /// 0, so names made by an earlier factory can repeat.
        /// </summary>
        private static int counter;

        private readonly SwordPrefabs prefabs;
        private readonly Transform spawnedObjectsParent;
       
        public EnemyFactory(SwordPrefabs prefabs, Transform spawnedObjectsParent) {
            this.prefabs = prefabs;
            this.spawnedObjectsParent = spawnedObjectsParent;
            counter = 0;
        }

        /// <summary>
        /// Player's bottle: only explosions can hit it. The "Player_" prefix goes in front of the
        /// numbered name, so a prefab named "Bottle" given number 3 becomes "Player_Bottle_3".
        /// </summary>
        public HittableObject BuildPlayerThrowableBottle() {
            var gameObject = InstantiatePrefab(prefabs.BottlePrefab);
            gameObject.name = "Player_" + gameObject.name;
            // Unity defers Awake and OnEnable of components added to an inactive object until it
            // is activated, so the fields set below are in place before those run.
            gameObject.SetActive(false);

            var hittableBottle = gameObject.AddComponent<HittableObject>();
            hittableBottle.childColliders = GetHittableCollidersInChildren(gameObject, hittableBottle);
            hittableBottle.type = HittableObject.HittableType.Bottle;
            hittableBottle.hittableByBottle = false;
            hittableBottle.hittableByExplosions = true;
            hittableBottle.hittableByRagdoll = false;
            hittableBottle.hittableBySword = false;

            return hittableBottle;
        }

        public HittableObject BuildRollingBarrel() {
            var gameObject = InstantiatePrefab(prefabs.BarrelPrefab);
            gameObject.SetActive(false);
            var hitObject = gameObject.AddComponent<HittableObject>();
            hitObject.childColliders = GetHittableCollidersInChildren(gameObject, hitObject);
            hitObject.type = HittableObject.HittableType.Barrel;
            hitObject.hittableByBottle = true;
            hitObject.hittableByExplosions = true;
            hitObject.hittableByRagdoll = false;
            hitObject.hittableBySword = true;

            // The effect is a separate object under the same parent and takes its own counter
            // number; RollingBarrel and ExplodingBarrel share this one particle system.
            GameObject fxGameObject = InstantiatePrefab(prefabs.FXBarrelExplosion);
            var particleSystem = fxGameObject.GetComponent<ParticleSystem>();

            RollingBarrel rollingBarrel = gameObject.AddComponent<RollingBarrel>();
            rollingBarrel.hittableObject = hitObject;
            rollingBarrel.ps = particleSystem;

            ExplodingBarrel explodingBarrel = gameObject.AddComponent<ExplodingBarrel>();
            explodingBarrel.hittableObject = hitObject;
            explodingBarrel.ps =particleSystem;

            return hitObject;
        }

        /// <summary>
        /// Placed at the given position; hittableBySword is left at its default, and explosions
        /// cannot hit it. Unlike the other builds it is activated before returning.
        /// </summary>
        public HittableObject BuildStackedBarrel(Vector3 position) {
            var gameObject = InstantiatePrefab(prefabs.StackedBarrelPrefab);
            gameObject.transform.position = position;
            gameObject.SetActive(false);
            var hitObject = gameObject.AddComponent<HittableObject>();
            hitObject.childColliders = GetHittableCollidersInChildren(gameObject, hitObject);
            hitObject.type = HittableObject.HittableType.StackedBarrel;
            hitObject.hittableByBottle = true;
            hitObject.hittableByExplosions = false;
            hitObject.hittableByRagdoll = true;

            GameObject fxGameObject = InstantiatePrefab(prefabs.FXBarrelStackedExplosion);
            // Searched in children as well as the root, so the particle system can sit anywhere
            // below the effect's root.
            var particleSystem = fxGameObject.GetComponentInChildren<ParticleSystem>();

            ExplodingBarrel explodingBarrel = gameObject.AddComponent<ExplodingBarrel>();
            explodingBarrel.hittableObject = hitObject;
            explodingBarrel.ps =particleSystem;
            // Only radius and force are overridden here; the thrown and rolling barrels keep the
            // component's defaults.
            explodingBarrel.blastRadius = 8f;
            explodingBarrel.blastForce = 100f;

            // Activated only after every field above is set, so its components start with the
            // configured values.
            gameObject.SetActive(true);

            hitObject.isSpawned = true;
            // Flags it as already spawned and not spawnable again, since it is live from the
            // moment it is built.
            hitObject.canSpawn = false;

            return hitObject;
        }

        public HittableObject BuildEnemyRunner() {
            var gameObject = InstantiatePrefab(prefabs.RunnerPrefab);
            gameObject.SetActive (false);

            var hitObject = gameObject.AddComponent<HittableObject> ();
            hitObject.Label = HittableObject.labelRunner;
            // includeInactive is true because the root was just deactivated; without it the search
            // would find no Animator.
            hitObject.anim = gameObject.GetComponentInChildren<Animator> (true);
            hitObject.childColliders = GetHittableCollidersInChildren(gameObject, hitObject);
            hitObject.type = HittableObject.HittableType.Body;
            hitObject.hittableByBottle = true;
            hitObject.hittableByExplosions = true;
            hitObject.hittableByRagdoll = true;
            hitObject.hittableBySword = true;

            var runner = gameObject.AddComponent<EnemyRunner>();
            runner.hittableObject = hitObject;
            return hitObject;
        }

        /// <summary>
        /// Returns the EnemyThrower rather than the HittableObject. The same Animator is given to
        /// both components, and hits are capped by maxAllowedForce 50.
        /// </summary>
        public EnemyThrower BuildEnemyThrower() {

            var gameObject = InstantiatePrefab(prefabs.ThrowerPrefab);
            gameObject.SetActive(false);

            var anim = gameObject.GetComponentInChildren<Animator>(true);

            var hitObject = gameObject.AddComponent<HittableObject>();
            hitObject.Label = HittableObject.labelThrower;
            hitObject.anim = anim;
            hitObject.childColliders = GetHittableCollidersInChildren(gameObject, hitObject);
            hitObject.type = HittableObject.HittableType.Body;
            hitObject.hittableByBottle = true;
            hitObject.hittableByExplosions = true;
            hitObject.hittableByRagdoll = true;
            hitObject.hittableBySword = true;
            hitObject.maxAllowedForce = 50;

            var thrower = gameObject.AddComponent<EnemyThrower>();
            thrower.anim = anim;
            thrower.hittableObject = hitObject;

            return thrower;
        }

        public ThrowableObject BuildThrowableBottle() {
            return BuildThrowableObject(HittableObject.HittableType.Bottle);
        }

        public ThrowableObject BuildThrowableBarrel() {
            return BuildThrowableObject(HittableObject.HittableType.Barrel);
        }


        /// <summary>
        /// A Bottle type picks the bottle prefab and broken-bottle effect; any other type falls to
        /// the barrel prefab and barrel explosion. Only the sword and bottle flags are set, so
        /// explosion and ragdoll hits keep the component defaults.
        /// </summary>
        private ThrowableObject BuildThrowableObject(HittableObject.HittableType type) {
            var objectPrefab = type == HittableObject.HittableType.Bottle ? prefabs.BottlePrefab : prefabs.BarrelPrefab;

            var fxPrefab = type == HittableObject.HittableType.Bottle
                ? prefabs.FXBrokenBottlePrefab
                : prefabs.FXBarrelExplosion;

            var gameObject = InstantiatePrefab(objectPrefab);
            gameObject.SetActive(false);
            var hittableObject = gameObject.AddComponent<HittableObject>();
            hittableObject.childColliders = GetHittableCollidersInChildren(gameObject, hittableObject);
            hittableObject.type = type;
            hittableObject.hittableBySword = true;
            hittableObject.hittableByBottle = true;

            GameObject fxGameObject = InstantiatePrefab(fxPrefab);
            var particleSystem = fxGameObject.GetComponent<ParticleSystem>();

            ThrowableObject throwableObject = gameObject.AddComponent<ThrowableObject>();
            throwableObject.hittableObject = hittableObject;
            throwableObject.ps = particleSystem;
            // The Rigidbody is read from the root object only.
            throwableObject.rb = gameObject.GetComponent<Rigidbody>();

            // Only barrels explode, and they reuse the same particle system as the
            // ThrowableObject.
            if (type == HittableObject.HittableType.Barrel) {
                ExplodingBarrel explodingBarrel = gameObject.AddComponent<ExplodingBarrel>();
                explodingBarrel.hittableObject = hittableObject;
                explodingBarrel.ps = particleSystem;
            }
            
            return throwableObject;
        }

        /// <summary>
        /// Collects every Collider under the object, inactive ones included, and gives each one a
        /// HittableObjectCollider. That wrapper links the collider, the owning HittableObject and
        /// the Rigidbody on the same GameObject. The returned array lines up index for index with
        /// the colliders found.
        /// </summary>
        private HittableObject.HittableObjectCollider[] GetHittableCollidersInChildren(GameObject gameObject, HittableObject owner) {
            Collider[] colliders = gameObject.GetComponentsInChildren<Collider>(true);
            HittableObject.HittableObjectCollider[] hittableColliders = new HittableObject.HittableObjectCollider[colliders.Length];
            for (int i = 0; i < colliders.Length; i++) {
                Collider collider = colliders[i];
                GameObject colliderGameObject = collider.gameObject;
                Rigidbody rb = colliderGameObject.GetComponent<Rigidbody>();
                // A missing Rigidbody is only logged; the wrapper is still added, with a null rb.
                if (rb == null) {
                    string path = string.Empty;
                    // Walks up from the collider to the root, prepending each name. A collider
                    // "Arm" under "Runner_4" under "Spawned" gives "/Spawned/Runner_4/Arm".
                    for (var test = colliderGameObject.transform; test != null; test = test.parent) {
                        path = "/" + test.name + path;
                    }
                    Debug.LogError("No rigidbody on collider: " + path);
                }

                var hittableCollider = colliderGameObject.AddComponent<HittableObject.HittableObjectCollider>();
                hittableCollider.coll = collider;
                hittableCollider.owner = owner;
                hittableCollider.rb = rb;

                hittableColliders[i] = hittableCollider;
            }

            return hittableColliders;
        }

        private GameObject InstantiatePrefab(GameObject prefab) {
            GameObject instantiatedPrefab = Object.Instantiate (prefab, spawnedObjectsParent);
            // Post-increment: with counter at 0, prefab "Runner" is named "Runner_0" and the next
            // instance gets 1.
            instantiatedPrefab.name = prefab.name + "_" + counter++;
            return instantiatedPrefab;
        }
    }
}
