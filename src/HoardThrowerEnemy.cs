/*
 * Enemy that throws an object at random intervals and drops into a ragdoll when struck. Update
 * calls Throw every 2 to 7 seconds. Throw starts the animation, and LaunchObject runs half a
 * second later: it resets and pushes the object, then listens for trigger hits on it from 0.5 to 4
 * seconds after launch, where a hit calls DeflectThrownObject. OnBowlingHit and OnExplode share
 * the isBowlingHit flag, so only the first of them takes effect; each switches to ragdoll and
 * hides the enemy 4 seconds later. Reset, which the wave manager calls on its schedule, restores
 * the animation and the throw timer.
 */
using UnityEngine;

public class HoardThrowerEnemy : MonoBehaviour, BarrelExplodable.IExplodable 
{
    public Animator anim;
    public GameObject throwingObject;
    Rigidbody throwingObjectRB;
    public Transform throwSpawn;

    /// <summary>
    /// Level time (Time.timeSinceLevelLoad) at which Update next calls RandomThrow.
    /// </summary>
    float nextThrow;

    public GameObject sparkHit;
    public GameObject bottle;
    public GameObject brokenBottle;

    public Transform transHips;
    Component[] rigidbodies;

    ColliderTriggerEvent throwingTrigger;
    
    bool isListening;

    /// <summary>
    /// Relative launch force per axis. Each axis varies by up to forceVariation either way, so Z
    /// lands between 445 and 455.
    /// </summary>
    float forceX = 10;
    float forceY = 330;
    float forceZ = 450;
    float forceVariation = 5;

    float torqueX = 300000;

    float minThrowTime = 2;
    float maxThrowTime = 7;

    public bool canThrow = true;

    float respawnTime = 4;

    /// <summary>
    /// Respawn deadline. This large value keeps the respawn check in Update false until RagdollOn
    /// sets a real time.
    /// </summary>
    float currentRespawnTime = 100000000;

    private int id;
    private bool isBowlingHit = false;

    private HoardRagdollCollider[] bowlingColliders;

    void Awake()
    {
        // Added at runtime so barrel explosions can reach this enemy through OnExplode.
        gameObject.AddComponent<BarrelExplodable>();

        throwingTrigger = EvbeDex.Find.ComponentOnChild<ColliderTriggerEvent>(this, throwingObject, "ThrowerSword");

        // Returned as Component[], which is why the ragdoll loops cast each entry to Rigidbody.
        rigidbodies = transHips.GetComponentsInChildren(typeof(Rigidbody));

        throwingObjectRB = throwingObject.GetComponent<Rigidbody>();

        RagdollOff();

        // Every ragdoll part gets the same owner id, so hits on different limbs are reported as
        // the same enemy.
        id = HoardRagdollCollider.GetUniqueId();

        bowlingColliders = gameObject.GetComponentsInChildren<HoardRagdollCollider>();

        for(int i = 0; i < bowlingColliders.Length; i++)
        {
            bowlingColliders[i].ownerId = id;
        }
    }

    public void Reset()
    {
        // Unity also sends a Reset message in the editor when the component is added or reset.
        // This guard keeps that call from activating objects or cancelling tweens outside play
        // mode.
        if (!Application.isPlaying)
            return;
        gameObject.SetActive(true);
        // Cancels the deactivate call that a ragdoll hit scheduled, so the enemy is not hidden
        // again right after it comes back.
        LeanTween.cancel(gameObject);

        nextThrow = Random.Range(minThrowTime, maxThrowTime) + Time.timeSinceLevelLoad;
        isBowlingHit = false;
        EnableBowlingMode(true);
        RagdollOff();
    }

    void Update()
    {
        if(nextThrow < Time.timeSinceLevelLoad)
        {
            RandomThrow();
        }

        if(currentRespawnTime < Time.timeSinceLevelLoad)
        {
            Reset();
        }
    }

    void RandomThrow()
    {
        Throw();
        nextThrow = Random.Range(minThrowTime, maxThrowTime) + Time.timeSinceLevelLoad;
    }

    void Throw()
    {
        if(canThrow)
        {
            // Detaches the previous throw's hit handler before the new animation, so a late hit
            // cannot deflect the object while it is being reset.
            ListenForTriggers(false);
            anim.SetTrigger("Throw");
            // Invoked by name, so renaming LaunchObject stops throws without any compile error.
            Invoke("LaunchObject", 0.5f);
        }
    }

    void LaunchObject()
    {
        sparkHit.SetActive(false);
        bottle.SetActive(true);
        brokenBottle.SetActive(false);

        // Making the body kinematic and zeroing its velocity before moving it drops any motion
        // left from the last flight. It becomes dynamic again just before the new force is
        // applied.
        throwingObjectRB.isKinematic = true;
        throwingObjectRB.velocity = Vector3.zero;

        throwingObject.transform.position = throwSpawn.position;
        throwingObject.transform.rotation = throwSpawn.rotation;

        throwingObjectRB.isKinematic = false;

        // AddRelativeForce uses the default Force mode along the object's local axes, so the spawn
        // rotation set above decides the throw direction.
        throwingObjectRB.AddRelativeForce(new Vector3(Random.Range(forceX - forceVariation, forceX + forceVariation), Random.Range(forceY - forceVariation, forceY + forceVariation), Random.Range(forceZ - forceVariation, forceZ + forceVariation)));
        throwingObjectRB.AddRelativeTorque(new Vector3(torqueX, 1000, 1000));

        // Hits are ignored for the first half second after launch and again from 4 seconds on.
        LeanTween.delayedCall(gameObject, 0.5f, () => {
            ListenForTriggers(true);
        });

        LeanTween.delayedCall(gameObject, 4f, () => {
            ListenForTriggers(false);
        });
    }

    public void DeflectThrownObject()
    {
        HoardWaveManager.thrownSwordHitCount++;

        // Drops the pending listen calls from LaunchObject; ListenForTriggers(false) below
        // detaches the handler at once instead.
        LeanTween.cancel(gameObject);

        bottle.SetActive(false);
        brokenBottle.SetActive(true);

        sparkHit.SetActive(true);

        // World-space force and torque knock the object away after it is swapped to the broken
        // model.
        throwingObjectRB.AddForce(new Vector3(0, 600, 900));
        throwingObjectRB.AddTorque(new Vector3(900, 900, 900));

        ListenForTriggers(false);
    }

    public void OnBowlingHit(GameObject hitObject, Vector3 hitPos, Vector3 hitDir)
    {
        // Only the first bowling hit or explosion counts until Reset clears the flag.
        if(isBowlingHit)
            return;

        isBowlingHit = true;
        EnableBowlingMode(false);

        RagdollOn();

        LeanTween.delayedCall(gameObject, 4f, () => {
            gameObject.SetActive(false);
        });

        Rigidbody rb = hitObject.GetComponent<Rigidbody>();

        if(rb != null)
        {
            // Impulse against the hit direction on the object that struck. A hitDir of (0, 0, 1)
            // gives (0, 0, -250), applied at hitPos.
            rb.AddForceAtPosition(hitDir * -250, hitPos, ForceMode.Impulse);
        }
        else
        {
            DebugText.Print("Hit object without rigidbody!!");
        }
    }

    void EnableBowlingMode(bool flag)
    {
        for(int i = 0; i < bowlingColliders.Length; i++)
        {
            if(flag)
                bowlingColliders[i].enabled = flag;
        }
    }

    /// <summary>
    /// Kinematic bodies with zero velocity let the animator drive the bones again. This also
    /// re-enables throwing and pushes the respawn deadline out of reach.
    /// </summary>
    void RagdollOff()
    {
        anim.enabled = true;

        foreach(var rb in rigidbodies)
        {
            ((Rigidbody)rb).velocity = Vector3.zero;
            ((Rigidbody)rb).angularVelocity = Vector3.zero;
            ((Rigidbody)rb).isKinematic = true;
        }

        canThrow = true;

        currentRespawnTime = 100000000;
    }

    /// <summary>
    /// Hands the bones to physics, stops throwing and sets the respawn deadline respawnTime ahead:
    /// going ragdoll at level time 30 gives a deadline of 34.
    /// </summary>
    public void RagdollOn()
    {
        anim.enabled = false;

        foreach(var rb in rigidbodies)
        {
            ((Rigidbody)rb).isKinematic = false;
        }

        canThrow = false;

        currentRespawnTime = respawnTime + Time.timeSinceLevelLoad;
    }

    void ListenForTriggers(bool doListen)
    {
        // Skips repeated calls, so the handler is never subscribed twice (which would deflect
        // twice per hit) and is never removed twice.
        if(isListening == doListen)
            return;

        isListening = doListen;

        if(doListen)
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
        // Cancels the pending LaunchObject call and all delayed calls, so none of them runs after
        // destruction.
        CancelInvoke();
        LeanTween.cancel(gameObject);
    }

    public void OnExplode(Vector3 blastForce)
    {
        if(!isBowlingHit)
        {
            isBowlingHit = true;
            EnableBowlingMode(false);

            RagdollOn();

            LeanTween.delayedCall(gameObject, 4f, () => {
                gameObject.SetActive(false);
            });

            // The blast goes to the first Rigidbody found on this object or its children, not to
            // each ragdoll part.
            Rigidbody rb = this.GetComponentInChildren<Rigidbody>();

            if(rb != null)
            {
                rb.AddForce(blastForce, ForceMode.Impulse);
            }
        }
    }
}
