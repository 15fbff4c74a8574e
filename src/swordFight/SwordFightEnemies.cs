/*
 * Drives the enemy objects of the sword fight through events on their HittableObject. Runners walk
 * forward and cost a life if they reach the player. Throwers hold a ThrowableObject and later
 * launch it along an arc toward the camera rig. The throwable cancels that arc when it is hit, and
 * if the arc finishes the player loses a life. Rolling barrels creep forward, and exploding
 * barrels take over their own hits and pass the blast to SwordFightGameLogic.Explode, which can in
 * turn start DelayedExplode on nearby barrels.
 */
using EvbeDex;
using TButt;
using UnityEngine;

namespace swordFight
{
    public class EnemyRunner : MonoBehaviour
    {
        public HittableObject hittableObject;

        public float speed;

        private void Awake()
        {
            hittableObject.onSpawned += delegate (HittableObject hitObj)
            {
                // A new speed of 2 to 5 units per second is picked on every spawn, so a reused
                // runner moves at a different pace each time.
                speed = Random.Range(2f, 5f);
            };
        }

        private void Update()
        {
            if (!hittableObject.isHit)
            {
                transform.position += (transform.forward * (speed * Time.deltaTime));

                // Passing z -3 toward the player, or falling below y -8, ends the run; an unhit
                // runner costs a life before it is unspawned.
                if (transform.position.z < -3f || transform.position.y < -8f)
                {
                    if (!hittableObject.isHit)
                    {
                        SwordFightScoring.Instance.LoseLife();
                    }
                    hittableObject.UnSpawn();
                }
            }
        }
    }

    public class EnemyThrower : MonoBehaviour
    {
        public Animator anim;
        public HittableObject hittableObject;

        /// <summary>
        /// Child named "ThrowSpawn", the point a thrown object is launched from.
        /// </summary>
        private Transform spawnPoint;
        private float throwTime;
        /// <summary>
        /// Holds the throwable between Throw and LaunchObject so a despawn in that window can
        /// release it.
        /// </summary>
        private ThrowableObject pendingThrow;

        private void Awake()
        {
            spawnPoint = Find.ChildTransformByName(this, "ThrowSpawn");
            hittableObject.onDeSpawned += delegate (HittableObject hitObj)
            {
                // Cancels the delayed launch still pending on this thrower.
                LeanTween.cancel(gameObject);
                if (pendingThrow != null)
                {
                    pendingThrow.hittableObject.canSpawn = true;
                    pendingThrow = null;
                }
            };
        }

        public bool CanThrow()
        {
            // Example: a thrower spawned at t=10 that throws at t=11.5 may throw again only after
            // t=13.5.
            return hittableObject.isSpawned && !hittableObject.isHit && Time.time > hittableObject.SpawnedTime + 1f && Time.time > throwTime + 2f;
        }

        public void Throw(ThrowableObject objectToThrow)
        {
            throwTime = Time.time;
            // Clearing earlier tweens leaves at most one launch scheduled.
            LeanTween.cancel(gameObject);
            anim.SetTrigger("Throw");
            objectToThrow.hittableObject.canSpawn = false; // this is stopping thrower from respawning till player throws it
            pendingThrow = objectToThrow;
            LeanTween.delayedCall(gameObject, 0.65f, () => LaunchObject(objectToThrow));
        }

        private void LaunchObject(ThrowableObject objectToThrow)
        {
            // Cleared first so a later despawn doesn't release an object that is already in
            // flight.
            pendingThrow = null;
            // we were killed in the middle of the delay, don't continue this time
            if (hittableObject.isHit)
            {
                objectToThrow.hittableObject.canSpawn = true;
                return;
            }

            objectToThrow.hittableObject.Spawn(spawnPoint.position, spawnPoint.forward);
            objectToThrow.gameObject.SetActive(true);
            var from = objectToThrow.transform.position;
            objectToThrow.transform.position = from;

            // The target sits 0.1 units along world z from the camera rig centre.
            var to = TBCameraRig.instance.GetTBCenter().position + new Vector3(0, 0, 0.1f);
            var rotAxis = new Vector3(1, Random.Range(0f, 1f), Random.Range(0f, 1f));
            // arc the object towards the player
            LeanTween.value(objectToThrow.gameObject, 0, 1, 2.0f).setOnUpdate(delegate (float dt)
            {
                var pos = Vector3.Lerp(from, to, dt);
                // The sine lifts the path by up to 3 units at the midpoint: dt=0.5 gives +3, while
                // dt=0 and dt=1 give 0.
                pos.y += Mathf.Sin(dt * Mathf.PI) * 3;
                objectToThrow.transform.position = pos;

                objectToThrow.transform.Rotate(rotAxis);
            }).setOnComplete(() =>
            {
                // Reached only if the tween was not cancelled by a hit, meaning the object got to
                // the player.
                SwordFightScoring.Instance.LoseLife();
                objectToThrow.hittableObject.UnSpawn();
            });
        }
    }

    public class ThrowableObject : MonoBehaviour
    {
        public HittableObject hittableObject;

        public ParticleSystem ps;
        public Rigidbody rb;

        private void Start()
        {
            hittableObject.onHitInterceptor += OnObjectWasHit;
        }

        /// <summary>
        /// Cancelling the tweens on this object stops the throw arc, so its completion callback
        /// never costs a life.
        /// </summary>
        private void OnObjectWasHit(HittableObject target, HittableObject.HittableObjectCollider otherColl, HittableObject.AbortSequence shouldAbort)
        {
            var bottle = hittableObject.type == HittableObject.HittableType.Bottle;
            LeanTween.cancel(gameObject);

            // if it's a bottle let's play our custom effects here
            if (bottle)
            {
                ps.transform.position = transform.position;
                ps.Play();
            }
        }

        public bool CanThrow()
        {
            // False while a thrower has claimed this object and not yet released it.
            return hittableObject.canSpawn;
        }
    }

    public class RollingBarrel : MonoBehaviour
    {
        public HittableObject hittableObject;
        public ParticleSystem ps;

        private float rotation;
        private Vector3 velocity;

        private void Awake()
        {
            hittableObject.onSpawned += delegate (HittableObject hitObj)
            {
                // On spawn the barrel is raised 0.64 units and given a velocity of 0.015 units per
                // frame along its facing.
                transform.position += new Vector3(0, 0.64f, 0);
                velocity = transform.forward * 0.015f;
            };
        }

        private void Update()
        {
            if (hittableObject.isSpawned)
            {
                transform.position += velocity;
                transform.Rotate(Vector3.right, 1.5f);
                rotation -= 1.5f;

                // Past z -5 the barrel has rolled beyond the player and is unspawned.
                if (transform.position.z < -5f)
                {
                    hittableObject.UnSpawn();
                }
            }
        }
    }

    public class ExplodingBarrel : MonoBehaviour
    {
        public HittableObject hittableObject;
        public ParticleSystem ps;
        public float blastRadius = 4f;
        public float blastForce = 60f;

        private float delayedExplodeCounter;
        private bool delayedExplodeRunning;
        
        private void Awake()
        {
            hittableObject.onDeSpawned += delegate (HittableObject hitObj)
            {
                // A despawned barrel stops any countdown and has its counter reset to 1 second.
                delayedExplodeCounter = 1.0f;
                delayedExplodeRunning = false;
            };
            // needs to be just before hit is resolved, so at the
            // end of hit detection, it is deciding if it is hit and
            // these values will be used later in the game loop
            hittableObject.onHitInterceptor += delegate (HittableObject target, HittableObject.HittableObjectCollider otherColl, HittableObject.AbortSequence abort)
            {
                // A stacked barrel only logs its hitter; other barrels unspawn any hitter except
                // the sword.
                if (target.type == HittableObject.HittableType.StackedBarrel)
                {
                    Debug.Log("Stacked barrel was hit by " + otherColl.owner.type + ", " + otherColl.owner.Label);
                }
                else
                {
                    // anything but the sword that hits the barrel is despawned
                    if (otherColl.owner.type != HittableObject.HittableType.Sword)
                    {
                        otherColl.owner.UnSpawn();
                    }
                }
                Explode(otherColl.owner);
                // Marking the hit as resolved and aborting keeps the normal collision resolution
                // from handling this barrel again.
                hittableObject.isHit = true;
                hittableObject.hitResolved = true;
                abort.Abort();
            };
        }

        private void Explode(HittableObject triggeredBy = null)
        {
            var isStackedBarrel = hittableObject.type == HittableObject.HittableType.StackedBarrel;
            if (isStackedBarrel) SwordFightSoundManager.Instance.OnStackedBarrelsExplode(transform);
            else SwordFightSoundManager.Instance.OnBarrelExplode(transform);

            // effect
            ps.transform.position = transform.position;
            ps.Play();

            hittableObject.UnSpawn();
            delayedExplodeRunning = false;

            // apply the explosion to everything in range
            SwordFightGameLogic.Instance.Explode(transform.position, blastRadius, blastForce, isStackedBarrel, triggeredBy);
        }

        /// <summary>
        /// The game logic passes 0.5 + 0.1 × distance, so a barrel 3 units from the blast waits 0.8
        /// seconds before it goes off.
        /// </summary>
        public void DelayedExplode(float s)
        {
            delayedExplodeRunning = true;
            delayedExplodeCounter = s;
        }

        private void Update()
        {
            if (delayedExplodeRunning)
            {
                delayedExplodeCounter -= Time.deltaTime;
                // When the counter runs out, the barrel explodes with no triggering object.
                if (delayedExplodeCounter <= 0)
                {
                    Explode(null);
                    hittableObject.UnSpawn();
                }
            }
        }
    }
}
