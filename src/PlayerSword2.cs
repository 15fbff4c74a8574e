/*
 * Moves a sword to the controller pose on each physics step, tracks its recent motion and reacts
 * when its collider touches an enemy. FixedUpdate copies the controller pose onto the sword, its
 * collider and its trigger. It then feeds the measure point's per-step displacement into a
 * three-slot ring buffer whose sum serves as the slash direction. On first contact the collision
 * handler places markers, compares that direction with the enemy sword's axis and plays sparks or
 * blood. It then disables the collider until the trigger reports exit.
 */
using UnityEngine;

public class PlayerSword2 : MonoBehaviour
{
    public Rigidbody swordRB;
    public Transform sword;

    public ParticleSystem sparks;
    public ParticleSystem blood;

    public Transform markers;
    public Transform measurePoint;
    public float maxDistanceDelta = 10f;
    public float angularVelocityLimit = float.PositiveInfinity;
    public float velocityLimit = float.PositiveInfinity;

    public Vector3 collTrans;
    public Quaternion collRot;

    public Transform enemySwordHolder;

    public ColliderCollisionEvent playerSwordCollider;
    public ColliderTriggerEvent playerSwordTrigger;

    private float lastSparkTime;
    /// <summary>
    /// Set on a collision and cleared on trigger exit. While it is true, further collisions skip
    /// the hit check.
    /// </summary>
    private bool isColliding;

    private bool firstFrame = true;
    private Vector3 lastPos;
    private Vector3 velocity;

    /// <summary>
    /// Dot product of the normalized slash direction with the enemy sword's up axis. ±1 means the
    /// two are parallel and 0 means they are perpendicular.
    /// </summary>
    private float slashDot;

    /// <summary>
    /// Time.time of the last step whose motion passed the speed threshold; the buffer is cleared
    /// after 0.5 s with no such step.
    /// </summary>
    private float slashTime;


    /// <summary>
    /// Ring buffer of recent per-step displacements. bufferIndex is the next slot to overwrite, and
    /// once bufferFull is set it is also the oldest sample.
    /// </summary>
    private Vector3[] buffer;
    private int bufferIndex;
    private bool bufferFull;
    private bool bufferHasValue;

    private void Awake()
    {
        playerSwordCollider.onCollisionEnter += OnSwordCollisionEnter;
        playerSwordCollider.onCollisionExit += OnSwordCollisionExit;
        playerSwordTrigger.onTriggerEnter += OnSwordTriggerEnter;
        playerSwordTrigger.onTriggerExit += OnSwordTriggerExit;
        collTrans = playerSwordCollider.transform.position;
        collRot = playerSwordCollider.transform.rotation;

        buffer = new Vector3[3];
        bufferIndex = 0;
    }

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
    /// Adds every slot, starting from the oldest. The total does not depend on the order, and slots
    /// not yet written count as zero.
    /// </summary>
    private Vector3 GetBufferResult()
    {
        var ret = Vector3.zero;
        var idx = bufferIndex;

        for (var i = 0; i < buffer.Length; i++)
        {
            ret += buffer[idx];
            idx++;
            if (idx >= buffer.Length)
            {
                idx = 0;
            }
        }

        return ret;
    }

    private void ClearBuffer()
    {
        // A fresh array zeroes the old samples, so the next slash does not inherit motion from
        // before the pause.
        buffer = new Vector3[3];
        bufferIndex = 0;
        bufferFull = false;
        bufferHasValue = false;
    }

    private void OnDestroy()
    {
        playerSwordCollider.onCollisionEnter -= OnSwordCollisionEnter;
        playerSwordCollider.onCollisionExit -= OnSwordCollisionExit;
        playerSwordTrigger.onTriggerEnter -= OnSwordTriggerEnter;
        playerSwordTrigger.onTriggerExit -= OnSwordTriggerExit;
    }

    private void Update()
    {
        // Releasing A stops the rigidbody and snaps it back to this object's pose.
        if (Input.GetKeyUp(KeyCode.A))
        {
            swordRB.velocity = Vector3.zero;
            swordRB.angularVelocity = Vector3.zero;
            swordRB.position = transform.position;
            swordRB.rotation = transform.rotation;
        }
    }

    private void FixedUpdate()
    {
        Vector3 pos = ControllerTransform.Position;
        Quaternion rot = ControllerTransform.Rotation;

        sword.position = pos;
        sword.rotation = rot;

        playerSwordCollider.transform.position = pos;
        playerSwordCollider.transform.rotation = rot;

        playerSwordTrigger.transform.position = pos;
        playerSwordTrigger.transform.rotation = rot;


        // Skipped on the first step because lastPos has not been recorded yet.
        if (!firstFrame)
        {
            var measure = measurePoint;

            // This is previous minus current, so the vector points against the motion. A move from
            // (0,0,0) to (0.03,0,0) gives (-0.03,0,0), whose sqrMagnitude of 0.0009 passes the
            // threshold.
            velocity = lastPos - measure.position;
            AddToBuffer(velocity);

            var pos2 = measure.position;
            Debug.DrawLine(pos2, pos2 + velocity * 5f, Color.blue);

            DebugText.Print("hasSpeed: " + (velocity.sqrMagnitude > 0.0005f) + ", is full " + bufferFull, "buffer");

            // A sqrMagnitude of 0.0005 is about 0.022 units per physics step; slower motion counts
            // as still.
            if (velocity.sqrMagnitude > 0.0005f)
            {
                if (bufferFull)
                {
                    var swordForward = GetBufferResult().normalized;
                    var swordPlaneForward = enemySwordHolder.transform.up.normalized;
                    var dot = Vector3.Dot(swordForward, swordPlaneForward);
                    slashDot = dot;
                }
                slashTime = Time.time;
            }
            else
            {
                // The buffer clears only after more than 0.5 s with no fast step, so short pauses
                // within a slash keep their samples.
                if (bufferHasValue && Time.time > slashTime + 0.5f)
                {
                    ClearBuffer();
                }
            }
        }
        firstFrame = false;
        lastPos = measurePoint.position;

        DebugText.Print(isColliding + string.Empty, "isColliding ");
    }

    private void OnSwordCollisionEnter(Collision other)
    {
        string text = "Collision\n";
        // Each marker child shows one contact point in order, and markers beyond the contact count
        // are hidden.
        int count = markers.childCount;
        for (var i = 0; i < count; ++i)
        {
            if (i < other.contacts.Length)
            {
                text += "    " + other.contacts[i].otherCollider.name + "\n";

                var pos = other.contacts[i].point;
                var t = markers.GetChild(i);
                t.gameObject.SetActive(true);
                t.position = pos;
            }
            else
            {
                markers.GetChild(i).gameObject.SetActive(false);
            }
        }


        if (!isColliding)
        {
            // Directions are compared only once three samples exist, so contact at the very start
            // of a slash triggers nothing here.
            if (bufferFull)
            {
                var collider = other.contacts[0].otherCollider;
                var go = collider.gameObject;
                var enemyCollider = go.GetComponent<SwordFightingTest.SwordEnemyCollider>();
                var swordEnemy = go.GetComponentInParent<SwordEnemy>();

                if (enemyCollider != null)
                {
                    var swordForward = GetBufferResult().normalized;
                    var swordPlaneForward = swordEnemy.GetSwordRotation();
                    var dot = Vector3.Dot(swordForward, swordPlaneForward);
                    slashDot = dot;
                    // An absolute dot below 0.75 means the slash runs more than about 41 degrees
                    // off the enemy sword's axis; the result is only printed.
                    var enemyBlocked = Mathf.Abs(slashDot) < 0.75f;
                    DebugText.Print("hit enemy, enemy blocked " + enemyBlocked);

                    // The particle choice depends only on the collider type: sword colliders give
                    // sparks and anything else gives blood.
                    var ps = enemyCollider.type == SwordFightingTest.SwordEnemyCollider.Type.Sword ? sparks : blood;
                    ps.transform.position = other.contacts[0].point;
                    ps.Play();
                }
            }
        }

        isColliding = true;
        // Disabling the collider stops repeated collision events; OnSwordTriggerExit turns it back
        // on.
        playerSwordCollider.gameObject.SetActive(false);
    }



    private void OnSwordCollisionExit(Collision obj)
    {
    }

    private void OnSwordTriggerEnter(Collider obj)
    {
    }

    private void OnSwordTriggerExit(Collider obj)
    {
        if (isColliding)
        {
            isColliding = false;
            // The pose captured in Awake is restored before re-enabling, and the next FixedUpdate
            // moves the collider back to the controller.
            playerSwordCollider.transform.position = collTrans;
            playerSwordCollider.transform.rotation = collRot;
            playerSwordCollider.gameObject.SetActive(true);
        }
    }
}
