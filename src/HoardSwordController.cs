/*
 * Makes the player's sword follow the tracked controller on every physics step. It measures the
 * swing from a measure point's per-step movement, kept in a four-slot ring buffer. A sword
 * collision with a hittable enemy counts only after four moving steps, and it passes the summed
 * movement as the hit direction. After a hit the sword collider stays off until the trigger is
 * exited. Holding the click button swaps the sword for a bottle, and releasing it throws a bottle
 * set up to collide as a Bottle piece.
 */
using System;
using EvbeDex;
using SwordFightingTest;
using UnityEngine;

public class HoardSwordController : EvbeDex.SingleInstanceBehavior<HoardSwordController>
{
    /// <summary>
    /// Implemented by targets found in the struck collider's parents; GetCanGetHitByPlayer is
    /// checked before OnHit is called.
    /// </summary>
    public interface ISwordHittable
    {
        bool GetCanGetHitByPlayer();
        void OnHit(GameObject hitObject, Vector3 hitPos, Vector3 hitDir);
    }

    public ColliderCollisionEvent playerSwordCollider;
    public ColliderTriggerEvent playerSwordTrigger;

    public Transform measurePoint;
    public GameObject swordVisual;
    public Animator anim;
    public ParticleSystem sparks;

    public GameObject HoldThrowingBottlePrefab;
    public GameObject ThrowBottlePrefab;
    private Transform bottleInHand;
    private Transform throwBottleStartTransform;
    private bool isHoldingBottle;

    public GameObject swordThrown;
    private Rigidbody swordThrownRb;

    bool firstFrame = true;
    bool isColliding;
    Vector3 lastPos;
    Vector3 velocity;

    private float slashTime;

    private float throwBottleCooldown;

    private Vector3[] buffer;
    private int bufferIndex;
    private bool bufferFull;
    private bool bufferHasValue;
    private int bufferSize = 4;

    /// <summary>
    /// Overwrites the oldest slot. bufferFull becomes true after four additions and stays true
    /// until ClearBuffer.
    /// </summary>
    private void AddToBuffer(Vector3 v)
    {
        buffer[bufferIndex] = v;
        ++bufferIndex;
        if (bufferIndex >= buffer.Length)
        {
            bufferIndex = 0;
            bufferFull = true;
        }
        bufferHasValue = true;
    }

    /// <summary>
    /// Sums every slot, so the start index only changes the order. The total is the negated
    /// movement over the last four moving steps; for example, four steps of (0.2, 0, 0) give (-0.8,
    /// 0, 0).
    /// </summary>
    private Vector3 GetBufferResult()
    {
        Vector3 result = Vector3.zero;

        int index = bufferIndex;
        for (int i = 0; i < buffer.Length; i++)
        {
            result += buffer[index];
            ++index;
            if (index >= buffer.Length)
            {
                index = 0;
            }
        }

        return result;
    }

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
        playerSwordCollider.onCollisionEnter += OnSwordCollisionEnter;
        playerSwordCollider.onCollisionExit += OnSwordCollisionExit;
        playerSwordTrigger.onTriggerEnter += OnSwordTriggerEnter;
        playerSwordTrigger.onTriggerExit += OnSwordTriggerExit;

        buffer = new Vector3[bufferSize];
        bufferIndex = 0;
    }

    void Start()
    {
        swordThrownRb = swordThrown.GetComponent<Rigidbody>();

        var obj = Instantiate(HoldThrowingBottlePrefab);
        // Parented to the controller transform so the held bottle follows the hand.
        obj.transform.SetParent(EvbeDex.SingleInstanceBehavior<ControllerTransform>.Instance.transform);
        bottleInHand = Find.ChildTransformByName(this, obj.transform, "RotationHolder");
        throwBottleStartTransform = Find.ChildTransformByName(this, bottleInHand, "Bottle");
        // 90 degrees about x is the resting pose; a press tweens it to -33 and a release puts it
        // back.
        bottleInHand.localRotation = Quaternion.Euler(90f, 0f, 0f);
        bottleInHand.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps counting down below zero; a press is accepted any time the value is at or below
        // zero.
        throwBottleCooldown -= Time.deltaTime;

        if (throwBottleCooldown <= 0f && TButt.TBDaydreamController.GetButtonDown(TButt.TBAVRInputType.ClickButton))
        {
            isHoldingBottle = true;
            playerSwordCollider.enabled = false;
            playerSwordTrigger.enabled = false;
            swordVisual.gameObject.SetActive(false);

            bottleInHand.gameObject.SetActive(true);
            LeanTween.cancel(bottleInHand.gameObject);
            LeanTween.rotateLocal(bottleInHand.gameObject, new Vector3(-33f, 0f, 0f), 0.25f).setEase(LeanTweenType.easeOutQuad);
        }

        if (TButt.TBDaydreamController.GetButtonUp(TButt.TBAVRInputType.ClickButton) && isHoldingBottle)
        {
            isHoldingBottle = false;
            LeanTween.cancel(bottleInHand.gameObject);
            // The bottle is spawned at the held bottle's pose, then given a forward impulse of 10
            // and a spin of 10 about x.
            var obj = Instantiate(ThrowBottlePrefab, throwBottleStartTransform.position, throwBottleStartTransform.rotation);
            var rb = EvbeDex.Find.ComponentOrCreate<Rigidbody>(obj);
            rb.isKinematic = false;
            rb.AddForce(ControllerTransform.Forward * 10f, ForceMode.Impulse);
            rb.AddTorque(10f, 0f, 0f, ForceMode.Impulse);

            obj.AddComponent<TimeToLive>();
            // The collider type is added before HoardRagdollCollider so it already exists when
            // that component's Awake looks it up; the bottle's ownerId stays 0.
            var enemyColl = obj.AddComponent<SwordFightingTest.SwordEnemyCollider>();
            enemyColl.type = SwordFightingTest.SwordEnemyCollider.Type.Bottle;
            obj.AddComponent<HoardRagdollCollider>();

            bottleInHand.localRotation = Quaternion.Euler(90f, 0f, 0f);
            playerSwordCollider.enabled = true;
            playerSwordTrigger.enabled = true;
            swordVisual.gameObject.SetActive(true);
            bottleInHand.gameObject.SetActive(false);
            // Half a second must pass before the next press can take out another bottle.
            throwBottleCooldown = 0.5f;
        }
    }

    void FixedUpdate()
    {

        if (EvbeDex.SingleInstanceBehavior<ControllerTransform>.GetInstance() == null)
        {
            DebugText.Print("Cannot get reference to ControllerTransform!!");
            return;
        }

        Vector3 pos = ControllerTransform.Position;
        Quaternion rot = ControllerTransform.Rotation;

        transform.position = pos;
        transform.rotation = rot;

        playerSwordCollider.transform.position = pos;
        playerSwordCollider.transform.rotation = rot;

        playerSwordTrigger.transform.position = pos;
        playerSwordTrigger.transform.rotation = rot;

        // Skipped on the first step because lastPos has no earlier sample yet.
        if (!firstFrame)
        {
            // lastPos minus the current position, so each sample points against the motion.
            Vector3 diff = lastPos - measurePoint.position;
            // Only steps that move more than 0.1 units (0.01 squared) count as swinging. After
            // half a second without such a step the buffer is emptied, so a new swing needs four
            // fresh moving steps before it can hit.
            if (diff.sqrMagnitude > 0.01f)
            {
                AddToBuffer(diff);
                slashTime = Time.time;
            }
            else
            {
                if (bufferHasValue && Time.time > slashTime + 0.5f)
                {
                    ClearBuffer();
                }
            }
        }

        firstFrame = false;
        lastPos = measurePoint.position;
    }

    void OnSwordCollisionEnter(Collision other)
    {

        // Blocks repeat hits during one contact, and hits from a sword that has not moved for four
        // steps.
        if (isColliding || !bufferFull)
        {
            DebugText.Print("### isColliding " + isColliding + ", buffer NOT full " + (!bufferFull));
            return;
        }

        Vector3 pos = Vector3.zero;
        GameObject otherObj = other.contacts[0].otherCollider.gameObject;

        SwordFightingTest.SwordEnemyCollider enemyCollider = otherObj.GetComponent<SwordFightingTest.SwordEnemyCollider>();
        ISwordHittable hittable = otherObj.GetComponentInParent<ISwordHittable>();

        // we hit an enemy, damage it!
        if (enemyCollider != null && hittable != null)
        {
            // Returning here leaves isColliding false, so a dead or disabled target does not
            // switch off the sword collider.
            if (!hittable.GetCanGetHitByPlayer())
            {
                return;
            }
            if (enemyCollider.type == SwordFightingTest.SwordEnemyCollider.Type.Disabled)
            {
                return;
            }

            pos = other.contacts[0].point;
            var go = otherObj;
            hittable.OnHit(go, pos, GetBufferResult());
        }

        // Any accepted contact, enemy or not, switches the sword collider off until
        // OnSwordTriggerExit.
        isColliding = true;
        playerSwordCollider.gameObject.SetActive(false);
    }

    void OnSwordCollisionExit(Collision obj)
    {

    }

    void OnSwordTriggerEnter(Collider obj)
    {

    }

    void OnSwordTriggerExit(Collider obj)
    {

        if (isColliding)
        {
            isColliding = false;
            // Reactivated at the origin; the next FixedUpdate moves it back to the controller
            // pose.
            playerSwordCollider.transform.position = Vector3.zero;
            playerSwordCollider.transform.rotation = Quaternion.identity;
            playerSwordCollider.gameObject.SetActive(true);
        }
    }
}
