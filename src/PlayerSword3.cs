/*
 * Moves a sword to the controller pose on each physics step and decides, on contact with an enemy,
 * whether the enemy blocked or was hit. FixedUpdate copies the controller pose onto the sword, its
 * collider and its trigger. It also stores each step's measure-point displacement in a four-slot
 * ring buffer whose sum is the slash vector. The collision handler uses GetSwordsDotProduct to
 * compare that vector with the enemy sword's axis in a camera-facing plane. A large angle counts
 * as a block and anything else as a hit. A debug view redraws both vectors and their dot product
 * each step.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSword3 : MonoBehaviour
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

    public ColliderCollisionEvent playerSwordCollider;
    public ColliderTriggerEvent playerSwordTrigger;

    public Transform debugCompare;
    private LineRenderer debugPlayer;
    private LineRenderer debugEnemy;
    private LineRenderer debugLr;
    private Text debugTxt;

    private float lastSparkTime;
    private bool isColliding;

    private bool firstFrame = true;
    private Vector3 lastPos;
    private Vector3 velocity;

    private float slashTime;


    private Vector3[] buffer;
    private int bufferIndex;
    private bool bufferFull;
    /// <summary>
    /// Slot count used by Awake and ClearBuffer, so the slash vector covers the last four physics
    /// steps.
    /// </summary>
    private int bufferSize = 4;
    private bool bufferHasValue;
    /// <summary>
    /// An empty helper object reused by GetSwordsDotProduct as a camera-facing reference frame.
    /// </summary>
    private GameObject compareSwordAngles;

    private void Awake()
    {
        playerSwordCollider.onCollisionEnter += OnSwordCollisionEnter;
        playerSwordCollider.onCollisionExit += OnSwordCollisionExit;
        playerSwordTrigger.onTriggerEnter += OnSwordTriggerEnter;
        playerSwordTrigger.onTriggerExit += OnSwordTriggerExit;
        collTrans = playerSwordCollider.transform.position;
        collRot = playerSwordCollider.transform.rotation;

        buffer = new Vector3[bufferSize];
        bufferIndex = 0;


        // The debug line renderers and text are looked up under debugCompare by the child names
        // "Player", "Enemy" and "Canvas/Text".
        debugPlayer = EvbeDex.Find.ComponentOnChild<LineRenderer>(this, debugCompare.gameObject, "Player");
        debugEnemy = EvbeDex.Find.ComponentOnChild<LineRenderer>(this, debugCompare.gameObject, "Enemy");
        debugTxt = EvbeDex.Find.ComponentOnChild<Text>(this, debugCompare.gameObject, "Canvas/Text");

        compareSwordAngles = new GameObject("__compareSwordAnglesHelper");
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
    /// Adds all slots from the oldest; slots not yet written count as zero.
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
        buffer = new Vector3[bufferSize];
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
        // Without a ControllerTransform instance the step ends here and leaves firstFrame and
        // lastPos unchanged. The first step after the instance appears therefore only records
        // lastPos.
        if (EvbeDex.SingleInstanceBehavior<ControllerTransform>.GetInstance() == null)
        {
            return;
        }
        Vector3 pos = ControllerTransform.Position;
        Quaternion rot = ControllerTransform.Rotation;

        sword.position = pos;
        sword.rotation = rot;

        playerSwordCollider.transform.position = pos;
        playerSwordCollider.transform.rotation = rot;

        playerSwordTrigger.transform.position = pos;
        playerSwordTrigger.transform.rotation = rot;


        if (!firstFrame)
        {
            var measure = measurePoint;

            // This is previous minus current position, so the samples point against the motion.
            velocity = lastPos - measure.position;
            AddToBuffer(velocity);

            var pos2 = measure.position;
            Debug.DrawLine(pos2, pos2 + velocity * 5f, Color.blue);

            DebugText.Print("hasSpeed: " + (velocity.sqrMagnitude > 0.0005f) + ", is full " + bufferFull, "buffer");

            // A squared length of 0.0005 is about 0.022 units per step.
            if (velocity.sqrMagnitude > 0.0005f)
            {
                slashTime = Time.time;
            }
            else
            {
                // Samples are dropped after more than 0.5 s with no fast step.
                if (bufferHasValue && Time.time > slashTime + 0.5f)
                {
                    ClearBuffer();
                }
            }
        }
        firstFrame = false;
        lastPos = measurePoint.position;

        DebugText.Print(isColliding + string.Empty, "isColliding ");

        // The debug view runs only with a full buffer and a slash vector longer than 0.1 units,
        // which is 0.01 squared.
        if (bufferFull)
        {
            var bufferResult = GetBufferResult();
            if (bufferResult.sqrMagnitude > 0.01f)
            {
                SwordEnemy.DebugDrawPlayerVector(bufferResult);
                var en = SwordEnemy.DebugGetPosition();
                if (en.HasValue)
                {
                    debugCompare.position = en.Value;
                    // fake rotation, rotate towards camera
                    var v = TButt.TBCameraRig.instance.GetTBCenter().position - en.Value;
                    // Flattening y keeps the frame upright, so it only turns around the vertical
                    // axis.
                    v.y = 0f;
                    v.Normalize();
                    debugCompare.forward = v;

                    // This is the slash vector expressed in debugCompare's local axes.
                    var dot = debugCompare.InverseTransformVector(bufferResult);


                    debugPlayer.positionCount = 2;
                    var begin = Vector3.zero;
                    var p = begin + dot;
                    // Both line ends sit at local z 0.45, so the drawn segment lies flat in the
                    // local x-y plane.
                    begin.z = p.z = 0.45f;
                    debugPlayer.SetPositions(new Vector3[] { begin, p });

                    // This is non-null whenever DebugGetPosition returned a value, because both
                    // read the same static instance.
                    var my = SwordEnemy.DebugGetSwordRotation().Value;
                    my = debugCompare.InverseTransformVector(my);

                    debugEnemy.positionCount = 2;
                    p = begin + my;
                    p.z = begin.z;
                    debugEnemy.SetPositions(new Vector3[] { begin, p });



                    var mag = dot.sqrMagnitude;
                    dot.Normalize();
                    my.Normalize();
                    // The absolute value makes opposite directions count alike. Unlike
                    // GetSwordsDotProduct, this dot keeps the z components.
                    var dotProd = Mathf.Abs(Vector3.Dot(dot, my));
                    debugTxt.text = dotProd.ToString() + "\n" + mag.ToString();
                    // Red below 0.7 matches the block threshold used in OnSwordCollisionEnter.
                    debugTxt.color = dotProd < 0.7f ? Color.red : Color.green;
                }
            }
        }
    }


    /// <summary>
    /// Results come back through out parameters. validResult is false and dotProduct is 0 when the
    /// buffer is not full or the slash vector is shorter than 0.1 units.
    /// </summary>
    private void GetSwordsDotProduct(Vector3 enemySwordForwardVector, Vector3 enemyPos, out bool validResult, out float dotProduct)
    {
        if (!bufferFull)
        {
            validResult = false;
            dotProduct = 0f;
            return;
        }
        var pp = GetBufferResult();
        if (pp.sqrMagnitude < 0.01f)
        {
            validResult = false;
            dotProduct = 0f;
            return;
        }
        // fake rotation, rotate towards camera
        var v = TButt.TBCameraRig.instance.GetTBCenter().position - enemyPos;
        v.y = 0f;
        v.Normalize();
        compareSwordAngles.transform.position = enemyPos;
        compareSwordAngles.transform.forward = v;

        // Both vectors move into the helper's local space, where z points horizontally toward the
        // camera. Zeroing z then compares only their sideways and vertical parts.
        pp = compareSwordAngles.transform.InverseTransformVector(pp);
        enemySwordForwardVector = compareSwordAngles.transform.InverseTransformVector(enemySwordForwardVector);
        pp.z = enemySwordForwardVector.z = 0f;
        pp.Normalize();
        enemySwordForwardVector.Normalize();
        // With slash (1,0) and sword (0,1) the dot is 0, a block. A normalized (1,1) slash gives
        // about 0.707, just above 0.7, a hit. A vector lying along z becomes zero, Normalize
        // leaves it zero, and the dot is 0.
        dotProduct = Mathf.Abs(Vector3.Dot(pp, enemySwordForwardVector));
        validResult = true;
    }

    private void OnSwordCollisionEnter(Collision other)
    {
        string text = "Collision\n";
        // Each marker child shows one contact point in order, and the extra markers are hidden.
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


        // Only the first contact since the last trigger exit is evaluated.
        if (!isColliding)
        {
            var collider = other.contacts[0].otherCollider;
            var go = collider.gameObject;
            var enemyCollider = go.GetComponent<SwordFightingTest.SwordEnemyCollider>();
            var swordEnemy = go.GetComponentInParent<SwordEnemy>();

            // Both components are needed: the collider type separates sword from body, and the
            // SwordEnemy receives the outcome.
            if (enemyCollider != null && swordEnemy != null)
            {
                // Returning here skips the lines that set isColliding and disable the collider, so
                // the collider stays active for later contacts.
                if (swordEnemy.GetIsHit())
                {
                    // Already hit, don't go a second time
                    return;
                }

                // Blocked with sword or hit a body part?
                if (enemyCollider.type == SwordFightingTest.SwordEnemyCollider.Type.Sword)
                {
                    bool validResult;
                    float dotProduct;
                    GetSwordsDotProduct(swordEnemy.GetSwordForward(), go.transform.position, out validResult, out dotProduct);
                    DebugText.Print("Hit enemy sword, validResut = " + validResult + ", and dot is " + dotProduct);
                    // An invalid result falls through to the body-hit branch, so a sword contact
                    // without a measured slash counts as a hit.
                    if (validResult)
                    {
                        // Below 0.7 the slash crosses the enemy sword at more than about 46
                        // degrees, which counts as a block.
                        if (dotProduct < 0.7f)
                        {
                            sparks.transform.position = other.contacts[0].point;
                            sparks.Play();
                            // OnEnemyBlocked marks the enemy as hit, so later contacts stop at the
                            // GetIsHit check. This return also leaves the collider enabled.
                            swordEnemy.OnEnemyBlocked();
                            return;
                        }
                    }
                }

                // Didn't block, hit a body part:

                blood.transform.position = other.contacts[0].point;
                blood.Play();

                // The raw buffer sum is passed as the hit direction, so its length grows with
                // slash speed.
                swordEnemy.OnHit(other.contacts[0].point, GetBufferResult());
            }
        }
        else
        {
            DebugText.Print("Hmmm, allready colliding: " + isColliding + ", or buffer not full: " + !bufferFull + "?");
        }

        isColliding = true;
        // The collider stays disabled until OnSwordTriggerExit restores the pose captured in Awake
        // and re-enables it.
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
            playerSwordCollider.transform.position = collTrans;
            playerSwordCollider.transform.rotation = collRot;
            playerSwordCollider.gameObject.SetActive(true);
        }
    }
}
