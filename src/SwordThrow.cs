/*
 * Tracks the player's sword swing and decides what its hits do. Each physics step moves this
 * object and the sword collider and trigger to the controller pose. It records the measure point's
 * per-step displacement in a four-slot ring buffer, which is cleared after half a second without
 * movement. When the sword collides with an enemy, the summed buffer serves as the slash
 * direction. A hit on the enemy's sword that crosses the blade counts as a block; any other hit
 * strikes the enemy and disables the collider until the trigger reports an exit. Enemies also read
 * the sword's projected angle from here.
 */
using UnityEngine;
using EvbeDex;


public class SwordThrow : SingleInstanceBehavior<SwordThrow>
{
    public ColliderCollisionEvent playerSwordCollider;
    public ColliderTriggerEvent playerSwordTrigger;
    public Rigidbody swordRb;
    public Transform measurePoint;
    public GameObject swordVisual;
    public Animator anim;
    public ParticleSystem sparks;

    public GameObject swordThrown;
    private Rigidbody swordThrownRb;

    private bool isColliding = false;

    private Vector3 lastPos;
    private Vector3 velocity = Vector3.zero;
    private float slashTime;

    private float throwRespawnTime = 0.5f;
    private float throwTimeStamp = 10000000000.0f;

    private Transform compareSwordAngles;

    private LineRenderer debugLinePlayer;
    private LineRenderer debugLineEnemy;

    private bool firstFrame = true;

    /// <summary>
    /// Ring buffer of recent displacements. bufferIndex is the next slot to write, and bufferFull
    /// turns true once every slot has been written since the last clear.
    /// </summary>
    private Vector3[] buffer;
    int bufferSize = 4;
    int bufferIndex;
    bool bufferFull;
    bool bufferHasValue;

    /// <summary>
    /// Writes at bufferIndex and wraps to 0 after the last slot. With four slots, the fifth value
    /// overwrites the first.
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
    /// Starts at bufferIndex, the oldest slot, and wraps round once, summing every slot. A sum does
    /// not depend on order, so the result is simply the total of the stored displacements.
    /// </summary>
    private Vector3 GetBufferResult()
    {
        Vector3 result = Vector3.zero;
        int count = bufferIndex;
        for (int i = 0; i < buffer.Length; i++)
        {
            result += buffer[count];
            count++;
            if (count >= buffer.Length)
            {
                count = 0;
            }
        }
        return result;
    }

    private void ClearBuffer()
    {
        // A new array starts all zeros, so no old swing can leak into later sums.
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

        // The helper's rotation serves as a scratch reference frame for projecting vectors, in
        // both GetSwordsDotProduct and GetProjectedSwordRotation.
        GameObject helper = new GameObject("__compareSwordAnglesHelper");
        compareSwordAngles = helper.transform;
    }

    private void Start()
    {
        swordThrownRb = swordThrown.GetComponent<Rigidbody>();
    }

    void ThrowReady()
    {
        anim.SetTrigger("Flip");

        throwTimeStamp = 10000000000.0f;
    }

    /// <summary>
    /// Detaches the thrown sword from the hierarchy, makes it dynamic and pushes it with force and
    /// torque in its own local axes, while the held sword is hidden.
    /// </summary>
    void Throw()
    {
        swordVisual.SetActive(false);
        swordThrown.SetActive(true);
        swordThrown.transform.parent = null;
        swordThrownRb.isKinematic = false;
        swordThrownRb.AddRelativeForce(new Vector3(0.0f, 280.0f, 700.0f));
        swordThrownRb.AddRelativeTorque(new Vector3(30000.0f, 0.0f, 0.0f));
        throwTimeStamp = throwRespawnTime + Time.timeSinceLevelLoad;
    }

    /// <summary>
    /// Reverses Throw. The thrown sword becomes kinematic, is reparented here at zero local pose
    /// and is hidden, and the held sword shows again.
    /// </summary>
    public void ResetSword()
    {
        swordVisual.SetActive(true);
        anim.SetTrigger("Idle");
        swordThrownRb.isKinematic = true;
        swordThrownRb.velocity = Vector3.zero;
        swordThrownRb.transform.SetParent(transform);
        swordThrownRb.transform.localPosition = Vector3.zero;
        swordThrownRb.transform.localRotation = Quaternion.identity;
        swordThrownRb.gameObject.SetActive(false);
        throwTimeStamp = 10000000000.0f;

        transform.localPosition = Vector3.zero;
    }

    private void Update()
    {
        var enemy = SwordfightingEnemy.GetEnemy();
        if (enemy != null)
        {
            Vector3 enemySwordForward = enemy.GetSwordForward();
            Vector3 enemyPos = enemy.transform.position;
            bool validResult;
            float dotProduct;
            GetSwordsDotProduct(enemySwordForward, enemyPos, out validResult, out dotProduct);
        }

        GetProjectedSwordRotation();
    }

    void FixedUpdate()
    {
        // Every pose below comes from ControllerTransform, so the step is skipped when it has no
        // instance.
        if (ControllerTransform.GetInstance() == null)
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

        // The first step has no lastPos yet, so no displacement is measured.
        if (!firstFrame)
        {
            // This is the previous position minus the current one, so it points opposite to the
            // motion.
            Vector3 vel = lastPos - measurePoint.position;
            // A squared length above 0.01 means the point moved more than 0.1 in one step. Such
            // steps are recorded and refresh slashTime. Half a second without one clears the
            // buffer, so an old swing does not count toward the next.
            if (vel.sqrMagnitude > 0.01f)
            {
                AddToBuffer(vel);
                slashTime = Time.time;
            }
            else if (bufferHasValue && Time.time > slashTime + 0.5f)
            {
                ClearBuffer();
            }
        }

        firstFrame = false;
        lastPos = measurePoint.position;
    }

    /// <summary>
    /// Places the helper one unit along world forward from this object. It then expresses the
    /// sword's backward vector in the helper's frame and drops z to project it onto the helper's XY
    /// plane. The result is the angle from the helper's right axis, negated when the vector points
    /// up. Only the helper's rotation affects InverseTransformVector. That rotation is identity
    /// until GetSwordsDotProduct sets it. For example, with identity rotation, a backward vector of
    /// (0,1,0) gives 90 degrees, negated to -90.
    /// </summary>
    public float GetProjectedSwordRotation()
    {
        Vector3 playerPosWithOffset = transform.position + Vector3.forward;
        compareSwordAngles.position = playerPosWithOffset;

        Vector3 projectedSwordForward = -swordVisual.transform.forward;
        projectedSwordForward = compareSwordAngles.InverseTransformVector(projectedSwordForward);
        projectedSwordForward.z = 0.0f;
        projectedSwordForward.Normalize();

        float angle = Vector3.Angle(Vector3.right, projectedSwordForward);
        if (projectedSwordForward.y > 0.0f)
        {
            angle = -angle;
        }
        DebugText.Print(angle.ToString(), "PlayerSwordAngle");
        return angle;
    }
    
    void GetSwordsDotProduct(Vector3 enemySwordForwardVector, Vector3 enemyPos, out bool validResult, out float dotProduct)
    {
        // No result is given until four displacements have been recorded since the last clear, or
        // when the summed slash is too short to give a direction.
        if (!bufferFull)
        {
            validResult = false;
            dotProduct = 0.0f;
            return;
        }

        Vector3 playerSwordVelocity = GetBufferResult(); 
        if (playerSwordVelocity.sqrMagnitude < 0.01f)
        {
            validResult = false;
            dotProduct = 0.0f;
            return;
        }

        // Builds a horizontal frame whose forward axis runs from the enemy toward the camera rig
        // centre. Both vectors then lose their component along that axis and are compared in the
        // plane facing the player.
        Vector3 enemyWorldForward = TButt.TBCameraRig.instance.GetTBCenter().position - enemyPos;
        enemyWorldForward.y = 0.0f;
        enemyWorldForward.Normalize();
        compareSwordAngles.position = enemyPos;
        compareSwordAngles.forward = enemyWorldForward;
        playerSwordVelocity = compareSwordAngles.InverseTransformVector(playerSwordVelocity);
        enemySwordForwardVector = compareSwordAngles.InverseTransformVector(enemySwordForwardVector);

        playerSwordVelocity.z = 0.0f;
        enemySwordForwardVector.z = 0.0f;
        playerSwordVelocity.Normalize();
        enemySwordForwardVector.Normalize();

        // The absolute value makes the swing's direction irrelevant. The result is 0 when the
        // slash crosses the enemy's blade at a right angle and 1 when it runs along the blade.
        dotProduct = Mathf.Abs(Vector3.Dot(playerSwordVelocity, enemySwordForwardVector));

        validResult = true;
    }

    void OnSwordCollisionEnter(Collision other)
    {
        // Ignores contacts while a previous hit is still being handled, and before a full buffer
        // gives a slash direction.
        if (isColliding || !bufferFull)
        {
            return;
        }

        Vector3 hitPos = Vector3.zero;
        string name = string.Empty;
        GameObject hitObject = null;
        bool foundSwordCollider = false;
        bool foundExistingCollider = false;

        SwordfightingEnemy enemy = null;
        // Returns at once if the enemy is already hit or a contact collider is Disabled. The first
        // Sword-type contact wins and ends the loop. Otherwise the first valid contact of any type
        // is kept.
        for (int i = 0; i < other.contacts.Length; i++)
        {
            GameObject contactObject = other.contacts[i].otherCollider.gameObject;
            SwordFightingTest.SwordEnemyCollider col = contactObject.GetComponent<SwordFightingTest.SwordEnemyCollider>();
            enemy = contactObject.GetComponentInParent<SwordfightingEnemy>();
            if (col != null && enemy != null)
            {
                if (enemy.GetIsHit())
                {
                    return;
                }

                if (col.type == SwordFightingTest.SwordEnemyCollider.Type.Disabled)
                {
                    return;
                }

                if (!foundSwordCollider && col.type == SwordFightingTest.SwordEnemyCollider.Type.Sword)
                {
                    foundSwordCollider = true;
                    foundExistingCollider = true;
                    hitPos = other.contacts[i].point;
                    name = contactObject.name;
                    hitObject = contactObject;
                    break;
                }
                else if (!foundExistingCollider)
                {
                    foundExistingCollider = true;
                    hitPos = other.contacts[i].point;
                    name = contactObject.name;
                    hitObject = contactObject;
                }
            }
        }

        DebugText.Print("OnSwordCollisionEnter: " + name);

        if (enemy != null)
        {
            if (foundSwordCollider)
            {
                Vector3 enemySwordForward = enemy.GetSwordForward();
                Vector3 enemyPos = enemy.transform.position;
                bool validResult;
                float dotProduct;
                GetSwordsDotProduct(enemySwordForward, enemyPos, out validResult, out dotProduct);

                DebugText.Print("Hit enemy sword with dot product " + dotProduct + " and valid result " + validResult);

                // A blade hit counts as a block only for a valid slash that crosses the blade
                // enough (dot below 0.7). A block returns early, so the collider stays active.
                if (validResult && dotProduct < 0.7f)
                {
                    sparks.transform.position = other.contacts[0].point;
                    sparks.Play();
                    enemy.OnEnemyBlocked();

                    DebugText.Print("#### BLOCKED ####");

                    return;
                }
            }
            
            // Passes the summed displacement as the hit direction. The enemy's OnHit scales it by
            // -150, which turns it back along the swing.
            enemy.OnHit(hitObject, hitPos, GetBufferResult());
        }

        // The collider stays off until OnSwordTriggerExit sees the trigger leave. This stops one
        // swing from hitting repeatedly.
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
        // The collider is reset to the origin before it is enabled again. The next FixedUpdate
        // moves it back to the controller pose.
        if (isColliding)
        {
            isColliding = false;
            playerSwordCollider.transform.position = Vector3.zero;
            playerSwordCollider.transform.rotation = Quaternion.identity;
            playerSwordCollider.gameObject.SetActive(true);
        }
    }
}
