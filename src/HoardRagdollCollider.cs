/*
 * Routes collisions between physics pieces grouped by ownerId. A collision is ignored unless the
 * other object also has this component with a different ownerId. A barrel piece reacts only to
 * bottles: it triggers the barrel's hit and destroys the bottle. Other pieces pass the hit to a
 * running enemy or, failing that, a thrower enemy found in the other object's parents. GetUniqueId
 * hands out the ids that group one enemy's pieces.
 */
using EvbeDex;
using SwordFightingTest;
using UnityEngine;

public class HoardRagdollCollider : MonoBehaviour
{
    public struct CollisionData
    {
        public Collision collision;
        public SwordFightingTest.SwordEnemyCollider sender;
    }

    static int counter = 0;

    [HideInInspector]
    public int ownerId;
    [HideInInspector]
    public Rigidbody rb;
    [HideInInspector]
    public SwordFightingTest.SwordEnemyCollider coll;

    void Awake()
    {
        rb = Find.ComponentOnGameObject<Rigidbody>(this);
        coll = Find.ComponentOnGameObject<SwordFightingTest.SwordEnemyCollider>(this);
    }

    void OnCollisionEnter(Collision other)
    {
        HoardRagdollCollider otherCollider = other.gameObject.GetComponent<HoardRagdollCollider>();
        // Thrown bottles keep the default ownerId 0, while ids from GetUniqueId start at 1, so a
        // bottle never matches an enemy's pieces.
        if (otherCollider != null && otherCollider.ownerId != ownerId)
        {
            GameObject otherObj = other.gameObject;
            // barrel column hit something
            if (coll.type == SwordFightingTest.SwordEnemyCollider.Type.Barrel)
            {
                if (otherCollider.coll.type == SwordFightingTest.SwordEnemyCollider.Type.Bottle)
                {
                    // Only a barrel piece hit by a bottle does anything here; a barrel touching
                    // anything else just returns.
                    HoardWaveManager.Barrel localBarrel = gameObject.GetComponentInParent<HoardWaveManager.Barrel>();
                    localBarrel.OnHit(null, Vector3.zero, Vector3.zero);

                    Destroy(otherCollider.gameObject);
                }
                return;
            }

            HoardRunningEnemy runningEnemy = otherObj.GetComponentInParent<HoardRunningEnemy>();
            // A bottle hitting a running enemy skips this branch and is tested against a thrower
            // instead. hitDir is the negated velocity divided by 10, and the running enemy scales
            // it by -250. For example, velocity (0, 0, 8) gives hitDir (0, 0, -0.8) and an impulse
            // of (0, 0, 200).
            if (runningEnemy != null && coll.type != SwordFightingTest.SwordEnemyCollider.Type.Bottle)
            {
                runningEnemy.OnHit(other.gameObject,
                        other.contacts[0].point,
                        -rb.velocity / 10f);
            }
            else
            {
                HoardThrowerEnemy throwerEnemy = otherObj.GetComponentInParent<HoardThrowerEnemy>();
                if (throwerEnemy != null)
                {
                    throwerEnemy.OnBowlingHit(otherObj,
                        other.contacts[0].point,
                        -rb.velocity / 10f);
                }
            }
        }
    }

    public static int GetUniqueId()
    {
        // Pre-increment, so the first id is 1 and 0 stays free for pieces that are never assigned
        // one.
        return ++counter;
    }
}
