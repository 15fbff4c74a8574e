/*
 * Throws an object at random intervals of 2 to 7 s. The throw animation starts, and 0.5 s later
 * the object is launched from the spawn point with force and spin. From 0.5 s to 4 s after launch,
 * any trigger entry on the object deflects it with sparks and a push, and counts it. RagdollOn
 * stops throwing for respawnTime seconds, after which Update calls RagdollOff to restore the
 * animated body.
 */
using UnityEngine;
using EvbeDex;

public class ThrowerEnemy : MonoBehaviour
{
    public Animator anim;
    public GameObject throwingObject;
    private Rigidbody throwingObjectRB;
    public Transform throwSpawn;
    private float forceX = 10.0f;
    private float forceY = 330.0f;
    private float forceZ = 450.0f;
    private float forceVariation;

    private float torqueX = 300000.0f;

    private float minThrowTime = 2.0f;
    private float maxThrowTime = 7.0f;
    private float nextThrow;

    public GameObject sparkHit;

    public Transform transHips;
    private Component[] rigidbodies;
    
    private ColliderTriggerEvent throwingTrigger;
    private bool isListening;

    public bool canThrow = true;
    float respawnTime = 3.0f;
    /// <summary>
    /// A far-off time means no ragdoll recovery is pending.
    /// </summary>
    float currentRespawnTime = 100000000.0f;

    void Start()
    {
        throwingTrigger = Find.ComponentOnChild<ColliderTriggerEvent>(this, throwingObject, "ThrowerSword");
        rigidbodies = transHips.GetComponentsInChildren<Rigidbody>();
        throwingObjectRB = throwingObject.GetComponent<Rigidbody>();
        RagdollOff();
    }

    void OnEnable()
    {
        // Each enable schedules a fresh first throw.
        nextThrow = Random.Range(minThrowTime, maxThrowTime) + Time.timeSinceLevelLoad;
    }

    void Update()
    {
        // RandomThrow reschedules even when canThrow is false, so throws during ragdoll are
        // skipped, not queued.
        if (nextThrow < Time.timeSinceLevelLoad)
        {
            RandomThrow();
        }

        if (currentRespawnTime < Time.timeSinceLevelLoad)
        {
            RagdollOff();
        }
    }

    void RandomThrow()
    {
        Throw();
        nextThrow = Random.Range(minThrowTime, maxThrowTime) + Time.timeSinceLevelLoad;
    }

    void Throw()
    {
        if (canThrow)
        {
            // Stops listening before the relaunch so a trigger left over from the previous flight
            // cannot deflect the new one.
            ListenForTriggers(false);
            anim.SetTrigger("Throw");
            Invoke("LaunchObject", 0.5f);
        }
    }

    void LaunchObject()
    {
        sparkHit.SetActive(false);
        // Making the body kinematic and zeroing its velocity clears old motion before it is moved
        // to the spawn point.
        throwingObjectRB.isKinematic = true;
        throwingObjectRB.velocity = Vector3.zero;

        throwingObject.transform.position = throwSpawn.position;
        throwingObject.transform.rotation = throwSpawn.rotation;
        throwingObjectRB.isKinematic = false;
        // forceVariation is 0 unless assigned, so each range collapses to its centre, giving a
        // force of (10, 330, 450).
        throwingObjectRB.AddRelativeForce(new Vector3(Random.Range(forceX - forceVariation, forceX + forceVariation), Random.Range(forceY - forceVariation, forceY + forceVariation), Random.Range(forceZ - forceVariation, forceZ + forceVariation)));
        throwingObjectRB.AddRelativeTorque(new Vector3(torqueX, 1000.0f, 1000.0f));

        LeanTween.delayedCall(gameObject, 0.5f, () => { ListenForTriggers(true); });
        LeanTween.delayedCall(gameObject, 4.0f, () => { ListenForTriggers(false); });
    }

    public void DeflectThrownObject()
    {
        PrototypeSwordFightWaveManager.thrownSwordHitCount++;
        // Cancelling removes the pending 4 s stop-listening call, so listening is stopped directly
        // instead.
        LeanTween.cancel(gameObject);
        sparkHit.SetActive(true);
        throwingObjectRB.AddForce(new Vector3(0, 600, 900));
        throwingObjectRB.AddTorque(new Vector3(900, 900, 900));
        ListenForTriggers(false);
    }

    void RagdollOff()
    {
        anim.enabled = true;
        foreach (Rigidbody rigidBody in rigidbodies)
        {
            rigidBody.velocity = Vector3.zero;
            rigidBody.isKinematic = true;
        }
        canThrow = true;
        currentRespawnTime = 100000000;
    }
    
    public void RagdollOn()
    {
        anim.enabled = false;
        foreach (Rigidbody rigidBody in rigidbodies)
        {
            rigidBody.isKinematic = false;
        }
        canThrow = false;
        currentRespawnTime = respawnTime + Time.timeSinceLevelLoad;
    }

    void ListenForTriggers(bool doListen)
    {
        // The guard keeps the handler from being added twice or removed when it was never added.
        if (isListening == doListen)
        {
            return;
        }
        isListening = doListen;
        if (doListen)
        {
            throwingTrigger.onTriggerEnter += OnThrowingDaggerTriggerEnter;
        }
        else
        {
            throwingTrigger.onTriggerEnter -= OnThrowingDaggerTriggerEnter;
        }
    }

    void OnThrowingDaggerTriggerEnter(Collider obj)
    {
        DeflectThrownObject();
    }

    void OnDestroy()
    {
        CancelInvoke();
        LeanTween.cancel(gameObject);
    }
}
