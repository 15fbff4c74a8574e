/*
 * Runs an enemy toward the world origin, slows and turns it to face the origin once it is near,
 * then has it stand and block. While standing, its IK right hand follows the player's projected
 * sword angle, and it launches random attacks. A static field holds the one active enemy: ResetPos
 * sets it, Deactivate clears it, and SwordThrow reads it. A hit switches on ragdoll physics and
 * schedules deactivation after 6 s. A block only sets a hit cooldown. The state is an int from
 * four constants, and SetState decides whether body colliders count.
 */
using UnityEngine;
using System.Collections.Generic;

using EvbeDex;

public class SwordfightingEnemy : MonoBehaviour
{
    PrototypeSwordFightWaveManager gameManager;
    Transform enemy;
    public Transform transHips;
    Component[] rigidbodies;
    bool canMove = false;
    float speed;
    Animator anim;
    public Transform sword;
    bool blocked = false;
    float forceZ = 6000;
    public Transform swordCollider;
    float hitCountdownLengt = 2f;
    bool isHit;
    float hitCountdown;
    float attackCounter = -1f;
    public Transform blockingPosesHolder;
    Transform[] blockingPoses;
    
    public System.Action onEnemyRemoved = null;
    
    Vector3 colliderPos;
    Quaternion colliderRot;
    Rigidbody colliderRB;
    IK ik;

    SwordFightingTest.SwordEnemyCollider[] bodyColliders;

    int stateNothing = 0;
    int stateRunning = 1;
    int stateStanding = 2;
    int stateAttacking = 3;

    int currentState = 0;

    void Awake()
    {
        enemy = transform;
        // Stores the sword collider's starting local pose so ResetPos can restore it after ragdoll
        // or physics has moved it.
        colliderPos = swordCollider.localPosition;
        colliderRot = swordCollider.localRotation;
        colliderRB = Find.ComponentOnGameObject<Rigidbody>(this, swordCollider.gameObject);
        // Keeps only colliders that start as Normal. EnableBodyCollisions switches exactly these
        // between Normal and Disabled, and SwordThrow ignores hits on Disabled colliders.
        SwordFightingTest.SwordEnemyCollider[] allCols = GetComponentsInChildren<SwordFightingTest.SwordEnemyCollider>();
        List<SwordFightingTest.SwordEnemyCollider> bodyCols = new List<SwordFightingTest.SwordEnemyCollider>(allCols.Length);
        for (int i = 0; i < allCols.Length; i++)
        {
            if (allCols[i].type == SwordFightingTest.SwordEnemyCollider.Type.Normal)
            {
                bodyCols.Add(allCols[i]);
            }
        }
        bodyColliders = bodyCols.ToArray();
    }

    public Vector3 GetSwordForward()
    {
        // The cross product of forward and up is the sword's negative right axis, because
        // Cross((0,0,1),(0,1,0)) is (-1,0,0).
        return Vector3.Cross(sword.forward, sword.up);
    }

    static SwordfightingEnemy enemyInst;

    public static SwordfightingEnemy GetEnemy()
    {
        return enemyInst;
    }
    
    [HideInInspector]
    public bool enemyIsActive = false;

    void Start()
    {
        gameManager = GameObject.Find("Game").GetComponent<PrototypeSwordFightWaveManager>();
        rigidbodies = transHips.GetComponentsInChildren<Rigidbody>();
        anim = enemy.GetComponent<Animator>();
        ik = Find.ComponentOnGameObject<IK>(this);
        
        int children = blockingPosesHolder.childCount;
        blockingPoses = new Transform[children];
        for (int i = 0; i < children; i++)
        {
            blockingPoses[i] = blockingPosesHolder.GetChild(i);
        }
    }

    void Update()
    {
        if (hitCountdown > 0.0f)
        {
            hitCountdown -= Time.deltaTime;
            if (hitCountdown <= 0.0f)
            {
                isHit = false;
            }
        }

        if (currentState == stateRunning)
        {
            enemy.Translate(Vector3.forward * Time.deltaTime * speed);
            Vector3 groundPos = enemy.position;
            groundPos.y = 0;
            // Squared horizontal distance to the world origin, compared with 1.9 squared, which is
            // 3.61.
            float backPlaneDist = groundPos.sqrMagnitude;
            float backPlaneOffset = 1.9f;
            if (backPlaneDist < backPlaneOffset * backPlaneOffset)
            {
                anim.SetTrigger("Idle");
                // Speed drops by 20 percent every frame inside that radius. A speed of 2 falls to
                // 0.1 or below after 14 frames, and the enemy then stands.
                speed *= 0.8f;
                enemy.forward = -groundPos;
                if (speed <= 0.1f)
                {
                    SetState(stateStanding);
                }
            }
        }

        if (currentState == stateStanding)
        {
            float projectedSwordAngle = SwordThrow.Instance.GetProjectedSwordRotation();
            // Shifts the player's sword angle by 90 and folds it into -90 to 90. For example, -90
            // becomes 0, which selects the middle pose.
            projectedSwordAngle += 90.0f;

            float a = projectedSwordAngle;
            if (a < -90.0f)
            {
                a += 180.0f;
            }

            if (a > 90.0f)
            {
                a -= 180.0f;
            }

            float newRotDeg = 0;
            Vector3 pos = Vector3.zero;
            Quaternion rot = Quaternion.identity;
            // Requires at least three blocking poses. A value from 0 to 90 blends pose 1 toward
            // pose 0 by a/90, and a negative value blends pose 1 toward pose 2 by -a/90. For
            // example, 45 lands halfway between poses 1 and 0.
            if (a >= 0)
            {
                a /= 90.0f;
                newRotDeg = Mathf.Lerp(0, 1, a);
                DebugText.Print(newRotDeg + "", "deltaRot");
                pos = Vector3.Lerp(blockingPoses[1].localPosition, blockingPoses[0].localPosition, newRotDeg);
                rot = Quaternion.Slerp(blockingPoses[1].localRotation, blockingPoses[0].localRotation, newRotDeg);
            }
            else if (a < 0)
            {
                a /= -90.0f;
                newRotDeg = Mathf.Lerp(0, 1, a);
                pos = Vector3.Lerp(blockingPoses[1].localPosition, blockingPoses[2].localPosition, newRotDeg);
                rot = Quaternion.Slerp(blockingPoses[1].localRotation, blockingPoses[2].localRotation, newRotDeg);
            }
            // The hand moves 10 percent of the way to the target each frame, which smooths sudden
            // sword changes.
            ik.rightHandObj.localPosition = Vector3.Lerp(ik.rightHandObj.localPosition, pos, 0.1f);
            ik.rightHandObj.localRotation = Quaternion.Slerp(ik.rightHandObj.localRotation, rot, 0.1f);

            attackCounter -= Time.deltaTime;
            // When the random countdown ends, one of the four attack triggers is picked. The
            // integer Random.Range excludes its maximum, so indices run 0 to 3.
            if (attackCounter <= 0.0f)
            {
                string[] attackTypes = new string[] { "AttackA", "AttackB", "AttackC", "AttackD" };
                int r = Random.Range(0, attackTypes.Length);
                anim.SetTrigger(attackTypes[r]);
                SetState(stateAttacking);
            }
        }

        if (currentState == stateAttacking)
        {
            // Returns to standing as soon as layer 0 reports a transition with a nonzero
            // userNameHash.
            if (anim.GetAnimatorTransitionInfo(0).userNameHash != 0)
            {
                SetState(stateStanding);
            }
        }

        // Enemies that pass z = -5 or fall below y = -8 are removed.
        if (enemy.position.z < -5)
        {
            Deactivate();
        }

        if (transHips.position.y < -8)
        {
            Deactivate();
        }
    }

    /// <summary>
    /// Running turns the ragdoll off and gives the IK full control. Standing disables body
    /// colliders and sets a random 1 to 4 s attack delay. Attacking enables body colliders and sets
    /// the IK weight to 0, so the animation drives the hand.
    /// </summary>
    void SetState(int state)
    {
        currentState = state;
        if (state == stateRunning)
        {
            EnableRagdoll(false);
            EnableBodyCollisions(true);
            ik.rightHandWeight = 1.0f;
            anim.SetTrigger("Running");
        }
        else if (state == stateStanding)
        {
            EnableBodyCollisions(false);
            attackCounter = Random.Range(1f, 4f);
            ik.rightHandWeight = 1.0f;
        }
        else if (state == stateAttacking)
        {
            EnableBodyCollisions(true);
            ik.rightHandWeight = 0.0f;
        }
    }

    /// <summary>
    /// Also cancels this object's pending LeanTween calls, including the delayed Deactivate from
    /// OnHit.
    /// </summary>
    void Deactivate()
    {
        enemyInst = null;
        gameObject.SetActive(false);
        enemyIsActive = false;
        LeanTween.cancel(gameObject);
        EnableRagdoll(false);
        // The callback is cleared after it runs, so each registration fires once.
        if (onEnemyRemoved != null)
        {
            onEnemyRemoved();
            onEnemyRemoved = null;
        }
    }

    void EnableBodyCollisions(bool flag)
    {
        for (int i = 0; i < bodyColliders.Length; i++)
        {
            bodyColliders[i].type = flag ? SwordFightingTest.SwordEnemyCollider.Type.Normal : SwordFightingTest.SwordEnemyCollider.Type.Disabled;
        }
    }

    /// <summary>
    /// Registers this enemy as the current one, restores the sword collider and its rigidbody,
    /// places and faces the body, loads the hand pose from the template, and starts running.
    /// </summary>
    public void ResetPos(Vector3 startPos, Vector3 forward, float speed, Transform swordPoseTemplate)
    {
        enemyInst = this;
        enemyIsActive = true;

        gameObject.SetActive(true);

        DebugText.Clear();

        isHit = false;
        swordCollider.localPosition = colliderPos;
        swordCollider.localRotation = colliderRot;
        colliderRB.velocity = Vector3.zero;
        colliderRB.angularVelocity = Vector3.zero;
        enemy.position = startPos;
        enemy.forward = forward;

        this.speed = speed;
        canMove = false;

        ik.rightHandObj.localPosition = swordPoseTemplate.localPosition;
        ik.rightHandObj.localRotation = swordPoseTemplate.localRotation;
        
        SetState(stateRunning);
    }

    public bool GetIsHit()
    {
        return isHit;
    }

    public void OnHit(GameObject hitObject, Vector3 hitPos, Vector3 hitDir)
    {
        // Hits are ignored while isHit is set. isHit stays set for hitCountdownLengt seconds,
        // after which Update clears it.
        if (isHit)
        {
            return;
        }
        
        hitCountdown = hitCountdownLengt;
        isHit = true;
        ik.rightHandWeight = 0.0f;
        // Assigned directly rather than through SetState, so the running, standing and attacking
        // logic in Update stops.
        currentState = stateNothing;
        EnableRagdoll(true);
        LeanTween.delayedCall(gameObject, 6, Deactivate);

        Rigidbody bone = hitObject.GetComponent<Rigidbody>();
        if (bone != null)
        {
            // The impulse goes to the struck bone at the contact point. Its strength grows with
            // the length of the summed swing.
            bone.AddForceAtPosition(hitDir * -150, hitPos, ForceMode.Impulse);
        }
    }

    void EnableRagdoll(bool flag)
    {
        PrototypeSwordFightWaveManager.enemyHitCount++;
        canMove = !flag;
        anim.enabled = canMove;
        foreach (Rigidbody rigidBody in rigidbodies)
        {
            rigidBody.velocity = Vector3.zero;
            rigidBody.isKinematic = canMove;
        }
    }

    public void OnEnemyBlocked()
    {
        // A block also sets isHit, which makes SwordThrow ignore further contacts for 2 s, and it
        // pushes the next attack back by one second.
        hitCountdown = hitCountdownLengt;
        attackCounter += 1;
        isHit = true;
    }

    void OnDestroy()
    {
        LeanTween.cancel(this.gameObject);
    }

    public void SetHitBlockedAnim()
    {
        anim.SetTrigger("HitBlocked");
    }
}
