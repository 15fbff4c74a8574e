/*
 * Runs one sword enemy. It picks a random sword pose, tweens toward the manager's stop point and
 * destroys itself on arrival. After a hit it instead tips over under physics and is destroyed two
 * seconds later. A static reference to the last enemy awakened backs the static debug helpers.
 */
using UnityEngine;

public class SwordEnemy : MonoBehaviour
{
    [SerializeField]
    private Transform swordHolder;

    [SerializeField]
    private Transform swordPoses;

    public EnemyManager em;

    [SerializeField]
    private Collider bodyCollider;

    public bool autoAttack = true;

    private bool isHit;

    private LineRenderer lr;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. With several enemies it points at the last one
    /// awakened, and destroying any enemy clears it.
    /// </summary>
    private static SwordEnemy instance;


    public static void DebugDrawPlayerVector(Vector3 v)
    {
        if (instance != null)
        {
            instance.DebugProjectPlayerVector(v);
        }
    }

    public static Vector3? DebugGetPosition()
    {
        if (instance == null)
        {
            return null;
        }

        return instance.transform.position;
    }

    public static Vector3? DebugGetSwordRotation()
    {
        if (instance == null)
        {
            return null;
        }

        return instance.GetSwordForward();
    }

    /// <summary>
    /// The same axis as GetSwordForward, but normalized.
    /// </summary>
    public Vector3 GetSwordRotation()
    {
        return swordHolder.transform.up.normalized;
    }

    public Vector3 GetSwordForward()
    {
        return swordHolder.transform.up;
    }

    private void Awake()
    {
        instance = this;
        lr = EvbeDex.Find.ComponentOnGameObject<LineRenderer>(this);
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void DebugProjectPlayerVector(Vector3 v)
    {
        lr.positionCount = 2;
        // Converts the vector to local space and drops z, so the debug line lies in the local x-y
        // plane starting at z -0.7.
        v = transform.InverseTransformVector(v);
        var begin = new Vector3(0f, 0f, -0.7f);
        v.z = 0f;
        var target = begin + v;
        lr.SetPositions(new Vector3[] { begin, target });
    }


    private void Start()
    {
        int count = swordPoses.childCount;
        // The int overload excludes the maximum, so with 3 pose children idx is 0, 1 or 2.
        var idx = Random.Range(0, count);
        var t = swordPoses.GetChild(idx);

        swordHolder.transform.position = t.position;
        swordHolder.transform.rotation = t.rotation;


        if (autoAttack)
        {
            StartAttack();
        }
    }

    public void StartAttack()
    {
        // Moves over 10.2 s after a 0.3 s delay, easing out so most of the travel happens early;
        // arrival destroys the enemy.
        LeanTween.move(this.gameObject, em.enemyStop, 10.2f)
            .setOnComplete(OnMoveComplete)
            .setDelay(0.3f)
            .setEase(LeanTweenType.easeOutQuint);
    }

    private void OnMoveComplete()
    {
        Destroy(this.gameObject);
    }


    public void OnEnemyBlocked()
    {
        // A block sets the same flag as a hit, so OnHit does nothing afterwards.
        isHit = true;
    }

    public bool GetIsHit()
    {
        return isHit;
    }


    public void OnHit(Vector3 hitPos, Vector3 hitDir)
    {
        if (isHit)
        {
            return;
        }
        isHit = true;
        // Cancelling the move tween first stops it from fighting the physics or destroying the
        // enemy on arrival.
        LeanTween.cancel(this.gameObject);
        var rb = this.gameObject.AddComponent<Rigidbody>();
        // The impulse pushes against hitDir at the contact point, scaled by 3.
        rb.AddForceAtPosition(hitDir * -3f, hitPos, ForceMode.Impulse);
        LeanTween.delayedCall(this.gameObject, 2f, () =>
        {
            Destroy(this.gameObject);
        });
    }
}
