/*
 * Drives a physics sword rigidbody toward the controller pose on every physics step, then copies
 * the rigidbody pose onto a separate sword transform, so what is shown follows physics rather than
 * the raw controller. Collision events from the child collider only toggle a flag. Releasing A
 * snaps the rigidbody back to this object's pose and stops it.
 */
using EvbeDex;
using UnityEngine;

public class PlayerSword : MonoBehaviour
{
    public Rigidbody swordRB;

    public Transform sword;

    private ColliderCollisionEvent coll;
    private bool isColliding;

    public float maxDistanceDelta = 10.0f;
    public float angularVelocityLimit = Mathf.Infinity;
    public float velocityLimit = Mathf.Infinity;

    private void Awake()
    {
        // Looks up the child collider by name. OnDestroy removes the same two handlers that are
        // added here.
        coll = Find.ComponentOnChild<ColliderCollisionEvent>(this, "PlayerSwordCollider");
        coll.onCollisionEnter += OnSwordCollisionEnter;
        coll.onCollisionExit += OnSwordCollisionExit;
    }

    void OnDestroy()
    {
        coll.onCollisionEnter -= OnSwordCollisionEnter;
        coll.onCollisionExit -= OnSwordCollisionExit;
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.A))
        {
            swordRB.velocity = Vector3.zero;
            swordRB.angularVelocity = Vector3.zero;
            swordRB.position = transform.position;
            swordRB.rotation = transform.rotation;
        }
    }

    void FixedUpdate()
    {
        Vector3 posFromPlayerBody = ControllerTransform.Position - swordRB.position;
        
        // Dividing the remaining offset by the step time gives the velocity that closes the gap in
        // one step. For example, a 0.02 offset over a 0.02 s step gives a speed of 1.
        Vector3 newVelocity = posFromPlayerBody / Time.deltaTime;
        swordRB.velocity = newVelocity;

        Quaternion deltaRotation = ControllerTransform.Instance.transform.rotation * Quaternion.Inverse(swordRB.transform.rotation);

        float angle;
        Vector3 axis;
        deltaRotation.ToAngleAxis(out angle, out axis);
        // ToAngleAxis reports 0 to 360 degrees. Folding values above 180 into negatives takes the
        // shorter way round, so 270 becomes -90 about the same axis.
        if (angle > 180.0f)
        {
            angle -= 360.0f;
        }
        if (angle != 0)
        {
            Vector3 desiredAngVelocity = angle * axis;
            // MoveTowards limits how far the angular velocity can change in one step to
            // maxDistanceDelta.
            Vector3 finalAngVelocity = Vector3.MoveTowards(swordRB.angularVelocity, desiredAngVelocity, maxDistanceDelta);
            if (angularVelocityLimit == Mathf.Infinity || finalAngVelocity.sqrMagnitude < angularVelocityLimit)
            {
                swordRB.angularVelocity = finalAngVelocity;
            }
        }

        sword.position = swordRB.position;
        sword.rotation = swordRB.rotation;
    }

    void OnSwordCollisionEnter(Collision other)
    {
        isColliding = true;
    }

    void OnSwordCollisionExit(Collision obj)
    {
        isColliding = false;
    }
}
