/*
 * Drives one reusable runner enemy. ResetPos places and activates it, and Update moves it forward
 * while it is in the running state. A sword hit, bottle hit or barrel blast switches it to a
 * ragdoll, which is deactivated six seconds later or once it leaves the play area. Its Waveform
 * body colliders are the sword's targets and are set to Disabled once it is dead. Awake gives all
 * its ragdoll pieces one shared ownerId, and Start attaches a BarrelExplodable so explosions reach
 * OnExplode.
 */
using System.Collections.Generic;
using System;
using EvbeDex;
using SwordFightingTest;
using UnityEngine;

public class HoardRunningEnemy : MonoBehaviour, HoardSwordController.ISwordHittable, BarrelExplodable.IExplodable
{
    private HoardWaveManager gameManager;
    private int id;

    public Action onEnemyRemoved;
    private Transform enemy;
    public Transform transHips;
    private Component[] rigidbodies;

    [HideInInspector]
    public bool enemyIsActive;
    private bool canMove;

    private float speed;
    private Animator anim;

    /// <summary>
    /// Starts at 0, which is neither state, so the enemy neither moves nor counts as dead until
    /// ResetPos sets it running.
    /// </summary>
    private int currentState;
    private const int stateRunning = 1;
    private const int stateDead = 2;

    public Transform sword;
    private bool blocked;
    public Transform swordCollider;

    private Vector3 colliderPos;
    private Quaternion colliderRot;
    private Rigidbody colliderRB;

    private SwordFightingTest.SwordEnemyCollider[] bodyColliders;
    private HoardRagdollCollider[] bowlingColliders;

    private IK ik;
    private float forceZ = 6000f;

    /// <summary>
    /// Set by ResetPos and cleared whenever any enemy deactivates.
    /// </summary>
    private static HoardRunningEnemy enemyInst;

    public static HoardRunningEnemy GetEnemy()
    {
        return enemyInst;
    }

    private void Awake()
    {
        enemy = transform;
        // The sword collider's local pose is captured here so ResetPos can restore it after
        // physics has moved it.
        colliderPos = swordCollider.localPosition;
        colliderRot = swordCollider.localRotation;
        colliderRB = EvbeDex.Find.ComponentOnGameObject<Rigidbody>(this, swordCollider.gameObject);
        var _coll = GetComponentsInChildren<SwordFightingTest.SwordEnemyCollider>();
        List<SwordFightingTest.SwordEnemyCollider> l = new List<SwordFightingTest.SwordEnemyCollider>(_coll.Length);
        for (int i = 0; i < _coll.Length; i++)
        {
            // Only colliders that start as Waveform are kept; EnableBodyCollisions later flips
            // just these between Waveform and Disabled.
            if (_coll[i].type == SwordFightingTest.SwordEnemyCollider.Type.Waveform)
            {
                l.Add(_coll[i]);
            }
        }
        bodyColliders = l.ToArray();
        // One id is shared by all of this enemy's pieces, so HoardRagdollCollider ignores contacts
        // between them.
        id = HoardRagdollCollider.GetUniqueId();
        bowlingColliders = gameObject.GetComponentsInChildren<HoardRagdollCollider>();
        // assign id to each bowling pin collider, so they cannot hit each other
        for (int i = 0; i < bowlingColliders.Length; ++i)
        {
            bowlingColliders[i].ownerId = id;
        }
    }

    // Use this for initialization
    void Start()
    {
        gameManager = EvbeDex.Find.ComponentOnChild<HoardWaveManager>(this, "/Game");

        rigidbodies = transHips.GetComponentsInChildren<Rigidbody>();
        anim = enemy.GetComponent<Animator>();

        ik = Find.ComponentOnGameObject<IK>(this);

        // Adding the component runs its Awake, which finds this component as the IExplodable and
        // registers it for blasts.
        gameObject.AddComponent<BarrelExplodable>();
    }

    // Update is called once per frame
    void Update()
    {
        if (currentState == stateRunning)
        {
            enemy.Translate(Vector3.forward * Time.deltaTime * speed);
        }

        // Leaving the area (z below -5) or falling (hips below -8) deactivates the enemy; once it
        // is inactive, Update stops running.
        if (enemy.position.z < -5)
        {
            Deactivate();
        }

        if (transHips.position.y < -8f)
        {
            Deactivate();
        }
    }

    void SetState(int state)
    {
        currentState = state;
        if (state == stateRunning)
        {
            EnableRagdoll(false);
            EnableBodyCollisions(true);
            anim.SetTrigger("Running");
        }

        if (state == stateDead)
        {
            EnableBodyCollisions(false);
            ik.rightHandWeight = 0f;
        }
    }

    void Deactivate()
    {
        enemyInst = null;
        gameObject.SetActive(false);
        enemyIsActive = false;
        // Cancelling tweens drops any pending six-second Deactivate, so it cannot fire after the
        // enemy is reused.
        LeanTween.cancel(gameObject);
        EnableRagdoll(false);

        // The removal callback runs at most once per activation, because it is cleared right after
        // the call.
        if (onEnemyRemoved != null)
        {
            onEnemyRemoved();
            onEnemyRemoved = null;
        }
    }

    void EnableBowlingMode(bool flag)
    {
        for (int i = 0; i < bowlingColliders.Length; ++i)
        {
            if (flag)
            {
                bowlingColliders[i].enabled = flag;
            }
        }
    }

    void EnableBodyCollisions(bool flag)
    {
        for (int i = 0; i < bodyColliders.Length; i++)
        {
            bodyColliders[i].type = flag ? SwordFightingTest.SwordEnemyCollider.Type.Waveform : SwordFightingTest.SwordEnemyCollider.Type.Disabled;
        }
    }

    public void ResetPos(Vector3 startPos, Vector3 forward, float speed)
    {
        EnableBowlingMode(true);
        enemyInst = this;
        enemyIsActive = true;
        gameObject.SetActive(true);
        DebugText.Clear();
        swordCollider.localPosition = colliderPos;
        swordCollider.localRotation = colliderRot;
        // Zeroed so that a sword collider knocked around in a previous run starts at rest.
        colliderRB.velocity = Vector3.zero;
        colliderRB.angularVelocity = Vector3.zero;
        enemy.position = startPos;
        enemy.forward = forward;
        this.speed = speed;
        canMove = false;
        SetState(stateRunning);
    }

    public bool GetCanGetHitByPlayer()
    {
        // 2 is stateDead, so only a dead enemy refuses player hits.
        return !(currentState == 2);
    }

    public void OnHit(GameObject hitObject, Vector3 hitPos, Vector3 hitDir)
    {
        // The guard makes repeat hits on a dead enemy do nothing, including the push below.
        if (!GetCanGetHitByPlayer())
        {
            return;
        }
        ik.rightHandWeight = 0f;
        currentState = stateDead;
        EnableBodyCollisions(false);
        EnableRagdoll(true);
        LeanTween.delayedCall(gameObject, 6f, Deactivate);

        var objRB = hitObject.GetComponent<Rigidbody>();
        if (objRB != null)
        {
            // hitDir is scaled by -250, which reverses its sign. The sword passes a sum of negated
            // motion, so the impulse points along the swing: a swing summing to (-0.8, 0, 0)
            // pushes by (200, 0, 0).
            objRB.AddForceAtPosition(hitDir * -250f, hitPos, ForceMode.Impulse);
        }
        else
        {
            DebugText.Print("Hit object without rigidbody!!");
        }
    }

    void EnableRagdoll(bool flag)
    {
        HoardWaveManager.enemyHitCount++;
        // Turning the ragdoll on switches the animator off and makes the rigidbodies
        // non-kinematic; turning it off reverses both. Velocities are zeroed either way, so the
        // bodies start from rest.
        canMove = !flag;
        anim.enabled = canMove;
        foreach (Rigidbody rb in rigidbodies)
        {
            rb.velocity = Vector3.zero;
            rb.isKinematic = canMove;
        }
    }

    void OnDestroy()
    {
        LeanTween.cancel(gameObject);
    }

    public void OnExplode(Vector3 blastForce)
    {
        // The enemy is killed only once, but the blast impulse below is applied even to an already
        // dead ragdoll.
        if (currentState != stateDead)
        {
            currentState = stateDead;
            ik.rightHandWeight = 0f;
            LeanTween.delayedCall(gameObject, 6f, Deactivate);
            EnableBodyCollisions(false);
            EnableRagdoll(true);
        }

        // The impulse goes to one randomly chosen body collider's rigidbody. The integer Range
        // excludes its upper bound, so the index stays within the array.
        var go = bodyColliders[UnityEngine.Random.Range(0, bodyColliders.Length)].gameObject;
        var rb = go.GetComponent<Rigidbody>();
        rb.AddForce(blastForce, ForceMode.Impulse);
    }
}
