/*
 * Drives one spell-summoned sea monster through a state machine that runs each frame: it swims in,
 * roars, idles and rolls dice to choose between roaring and attacking, rams the enemy ship for
 * damage, and finally swims away to a Done state that its coordinator can poll. Update starts each
 * state's LeanTween tween or delayed call once; the shared startedLeanTween flag blocks a second
 * start, and the tween's completion callback clears it and picks the next state. Init must be
 * called before Update does anything. Start reads the animation clip lengths that set how long the
 * roar, close roar and ram tweens last.
 */
using UnityEngine;
using EvbeDex;
using UnityEngine.UI;
using System;

public class SeaMonster : MonoBehaviour
{
    private shipview.ShipViewSettings settings;
    private shipview.EnemyShip enemyShipLogic;
    
    private enum SeaMonsterState
    {
        Appearing,
        Idling,
        Roaring,
        Attacking,
        Disappearing,
        Done
    }
    /// <summary>
    /// Current state. Update, the tween completion callbacks and Reset all change it.
    /// </summary>
    private SeaMonsterState myState;
    private Transform enemyShipTransform;
    private SpellSpawnSeaMonsterCoordinator owner;
    /// <summary>
    /// True while a state's tween chain is running, so Update does not start it again every frame.
    /// The chain's final callback, or Reset, sets it back to false.
    /// </summary>
    private bool startedLeanTween;
    private bool isInFrenzy;
    /// <summary>
    /// In frenzy the monster owes one mighty roar. Idling and GoIntoIdleState switch to Roaring
    /// until a roar sets this, and LeaveFrenzyMode clears it.
    /// </summary>
    private bool hasDoneMightyRoar;

    private float currentTimeInThisState;

    /// <summary>
    /// Seconds counted toward the owner's time to live. Time spent attacking is not counted.
    /// Counting stops once the total passes the limit, so it stays above the limit from then on.
    /// </summary>
    private float totalTimeActive;
    /// <summary>
    /// Seconds of idling between dice rolls. Each EnterFrenzyMode call shortens it, and
    /// LeaveFrenzyMode restores it.
    /// </summary>
    private float diceRollInterval;

    private int hitCount;
    private int baitCount;
    /// <summary>
    /// Set by ResetHitCount and EnterFrenzyMode. Update turns it into a single baitCount increment,
    /// so several requests in one frame count as one.
    /// </summary>
    private bool raiseBaitCount = false;

    /// <summary>
    /// Extra damage for the next hit only. It is raised when the owner has a buff and put back to 1
    /// right after the damage is applied.
    /// </summary>
    private float damageMultiplier = 1.0f;

    private Transform seaMonsterBodyTransform;
    public Transform seaMonsterShadowTransform;
    private Vector3 seaMonsterShadowStartScale;
    private float monsterSpawnZValue;
    public Animator animator;

    /// <summary>
    /// Durations of the roar, close-range roar and ram animations. Each stays 0 if the controller
    /// has no clip with the matching name.
    /// </summary>
    private float roarAnimationTime = 0.0f;
    private float ramAnimationTime = 0.0f;
    private float smallerRoarAnimationTime = 0.0f;
    
    void Start()
    {
        settings = shipview.ShipViewSettings.Instance;
        enemyShipLogic = SingleInstanceBehavior<shipview.EnemyShip>.Instance;
        myState = SeaMonsterState.Appearing;
        enemyShipTransform = shipview.ShipViewGameObjects.Instance.EnemyShip.transform;

        seaMonsterBodyTransform = transform;
        seaMonsterShadowStartScale = seaMonsterShadowTransform.localScale;
        // The shadow starts hidden and grows with the appear tween.
        seaMonsterShadowTransform.localScale = Vector3.zero;
        // The spawn depth is kept so the attack and return tweens can blend z back to it.
        monsterSpawnZValue = seaMonsterBodyTransform.localPosition.z;

        diceRollInterval = settings.spellSeaMonsterTimeBetweenActions;

        // Roar time comes from the clip named "Swim", close-roar time from "Swim2" and ram time
        // from "Attack".
        var clips = animator.runtimeAnimatorController.animationClips;
        foreach (var clip in clips)
        {
            if (clip.name == "Swim")
            {
                roarAnimationTime = clip.length;
            }
            else if (clip.name == "Attack")
            {
                ramAnimationTime = clip.length;
            }
            else if (clip.name == "Swim2")
            {
                smallerRoarAnimationTime = clip.length;
            }
        }
    }

    void OnDestroy ()
    {
        // Stops every tween still running on the body object once the monster is destroyed.
        LeanTween.cancel( seaMonsterBodyTransform.gameObject, false );
    }

    public void Init(SpellSpawnSeaMonsterCoordinator seaMonsterCoord)
    {
        owner = seaMonsterCoord;
    }

    void Update()
    {
        if (owner == null)
        {
            // Not setup yet
            return;
        }

        // Leaving battle sends the monster away from any state except Done. The Disappearing tween
        // only starts once no other tween has the flag set.
        if (!ShipViewMode.IsInBattle() && myState != SeaMonsterState.Done)
        {
            myState = SeaMonsterState.Disappearing;
        }

        if (raiseBaitCount)
        {
            baitCount++;
            raiseBaitCount = false;
        }

        if (myState == SeaMonsterState.Appearing)
        {
            if (!startedLeanTween)
            {
                // Over spellSeaMonsterAppearTime seconds the body slides in x from the spawn x to
                // 0 along the appear curve. Meanwhile the shadow scales from zero to its start
                // size. On completion the monster roars.
                LeanTween.value( seaMonsterBodyTransform.gameObject, 0.0f, 1.0f, settings.spellSeaMonsterAppearTime ) .setOnUpdate( ( float t ) =>
                {
                    Vector3 pos = seaMonsterBodyTransform.localPosition;
                    float interpolator = settings.spellSeaMonsterAppearMotion.Evaluate(t);
                    pos.x = settings.spellSeaMonsterSpawnXValue * (1.0f - interpolator);
                    seaMonsterBodyTransform.localPosition = pos;

                    Vector3 scale = seaMonsterShadowStartScale * t;
                    seaMonsterShadowTransform.localScale = scale;
                })
                .setOnComplete(()=>
                {
                    startedLeanTween = false;

                    myState = SeaMonsterState.Roaring;
                });
                
                startedLeanTween = true;
            }
        }
        else if (myState == SeaMonsterState.Idling)
        {
            // Once the lifetime is over, a monster with fewer than the minimum hits has hitCount
            // set one short of the minimum and one last attack forced. That attack's completion
            // still sees the lifetime exceeded and disappears. Example: with a minimum of 3 and 1
            // hit landed, hitCount becomes 2 and the forced ram makes it 3.
            if (totalTimeActive > owner.GetTimeToLive())
            {
                if (hitCount < settings.spellSeaMonsterMinHits) // Always need to make X number of hits, so when this hits we just figure out it's attack time and reset
                {
                    hitCount = settings.spellSeaMonsterMinHits - 1;
                    myState = SeaMonsterState.Attacking;
                }
                else
                {
                    myState = SeaMonsterState.Disappearing;
                }
            }
            else if (isInFrenzy && !hasDoneMightyRoar)
            {
                // Frenzy forces the mighty roar before any more dice rolls. Returning here also
                // skips the lifetime count for this frame.
                myState = SeaMonsterState.Roaring;
                return;
            }
            else
            {
                currentTimeInThisState += Time.deltaTime;
                if (currentTimeInThisState > diceRollInterval)
                {
                    var diceNumber = 0;
                    // Random.Range with ints excludes its upper bound. Below the max hit count the
                    // roll falls in 0 to forAttack-2. At the max it falls in 0 to forRoar-2, which
                    // is always below the roar threshold, so a maxed-out monster only idles or
                    // roars. Example with idle 40, roar 70, attack 100: rolls 0-39 idle, 40-69
                    // roar, 70-98 attack.
                    if (hitCount < settings.spellSeaMonsterMaxHits)
                    {
                        diceNumber = UnityEngine.Random.Range(0, settings.spellSeaMonsterValueBetween1n100forAttack - 1);
                    }
                    else
                    {
                        diceNumber = UnityEngine.Random.Range(0, settings.spellSeaMonsterValueBetween1n100forRoar - 1);
                    }
                    if (diceNumber < settings.spellSeaMonsterValueBetween1n100forIdle)
                    {
                        currentTimeInThisState = 0; // Just idling around
                    }
                    else if (diceNumber < settings.spellSeaMonsterValueBetween1n100forRoar)
                    {
                        myState = SeaMonsterState.Roaring;
                    }
                    else
                    {
                        myState = SeaMonsterState.Attacking;
                    }
                }
            }
        }
        else if (myState == SeaMonsterState.Roaring)
        {
            // A roar marks the mighty roar as done when in frenzy and plays the sound and the swim
            // animation. After roarAnimationTime it returns through GoIntoIdleState.
            if (!startedLeanTween)
            {
                if (isInFrenzy)
                {
                    hasDoneMightyRoar = true;
                }

                shipview.ShipViewSounds.Instance.OnSeaMonsterRoar(seaMonsterBodyTransform);

                animator.SetBool("KrakenSwim", true);

                LeanTween.delayedCall( seaMonsterBodyTransform.gameObject, roarAnimationTime, ()=>
                {
                    startedLeanTween = false;
                    GoIntoIdleState();
                });

                startedLeanTween = true;
            }
        }
        else if (myState == SeaMonsterState.Attacking)
        {
            if (!startedLeanTween)
            {
                // The ram point is read once per attack. While in battle, each tween step re-reads
                // its position converted into the parent's local space; otherwise the last value
                // is kept.
                Transform ramPoint = SingleInstanceBehavior< shipview.EnemyShip >.Instance.GetSeaMonsterRamPoint();

                Vector3 lastEnemyPosition = ramPoint.position;

                // The attack is a chain of four tweens: approach, hold while roaring, ram and
                // damage, then swim back. Only the last callback clears startedLeanTween, unless
                // the monster disappears instead.
                LeanTween.value( seaMonsterBodyTransform.gameObject, 0.0f, 1.0f, settings.spellSeaMonsterComeBackTime ).setOnUpdate( ( float t ) =>
                {
                    if (ShipViewMode.IsInBattle())
                    {
                        lastEnemyPosition = transform.parent.InverseTransformPoint(ramPoint.position);
                    }

                    Vector3 pos = seaMonsterBodyTransform.localPosition;
                    float interpolator = Mathf.Clamp01(shipview.ShipViewSettings.Instance.spellSeaMonsterAttackMotion.Evaluate(t));
                    // x goes from 0 toward the ram point's x plus the start-ram distance as the
                    // clamped attack curve reaches 1.
                    pos.x = (lastEnemyPosition.x + settings.spellSeaMonsterStartRamAtDistanceFromEnemyShip) * interpolator;
                    // The blend from spawn z to the ram point's z finishes at t ≈ 0.77 (1/1.3).
                    // For example, at t = 0.5 the weights are 0.35 and 0.65.
                    pos.z = (monsterSpawnZValue * Mathf.Clamp01(1.0f - t * 1.3f)) + (lastEnemyPosition.z * Mathf.Clamp01(t * 1.3f)); // Snap towards next position

                    seaMonsterBodyTransform.localPosition = pos;

                    // Yaw turns from -90 to -270 degrees over the approach.
                    seaMonsterBodyTransform.rotation = Quaternion.Euler(new Vector3(0.0f, -90.0f - t * 180.0f, 0.0f));
                })
                .setOnComplete(()=>
                {
                    // Start roaring at sea monster close to ship
                    if (ShipViewMode.IsInBattle())
                    {
                        shipview.ShipViewSounds.Instance.OnSeaMonsterRoar(seaMonsterBodyTransform);
                        animator.SetBool("KrakenSwim2", true);
                    }

                    // Wait until roar animation is done
                    LeanTween.value( seaMonsterBodyTransform.gameObject, 0.0f, 1.0f, smallerRoarAnimationTime ).setOnUpdate( ( float t ) =>
                    {
                        // While the close roar plays, the body stays parked at the start-ram
                        // offset from the moving ram point.
                        if (ShipViewMode.IsInBattle())
                        {
                            lastEnemyPosition = transform.parent.InverseTransformPoint(ramPoint.position);
                        }
                        
                        Vector3 pos = seaMonsterBodyTransform.localPosition;
                        pos.x = lastEnemyPosition.x + settings.spellSeaMonsterStartRamAtDistanceFromEnemyShip;
                        pos.z = lastEnemyPosition.z;

                        seaMonsterBodyTransform.localPosition = pos;
                    })
                    .setOnComplete(()=>
                    {
                        // Actual hit, start smash animation
                        // Ram attack
                        if (ShipViewMode.IsInBattle())
                        {
                            animator.SetBool("KrakenAttack", true);
                        }

                        // The ram moves x from the offset point onto the ram point's x as the ram
                        // curve goes from 0 to 1.
                        LeanTween.value( seaMonsterBodyTransform.gameObject, 0.0f, 1.0f, ramAnimationTime ).setOnUpdate( ( float t ) =>
                        {
                            if (ShipViewMode.IsInBattle())
                            {
                                lastEnemyPosition = transform.parent.InverseTransformPoint(ramPoint.position);
                            }
                            Vector3 pos = seaMonsterBodyTransform.localPosition;
                            float interpolator = settings.spellSeaMonsterRamMotion.Evaluate(t);
                            pos.x = lastEnemyPosition.x + settings.spellSeaMonsterStartRamAtDistanceFromEnemyShip * (1.0f - interpolator);
                            pos.z = lastEnemyPosition.z;

                            seaMonsterBodyTransform.localPosition = pos;
                        })
                        .setOnComplete(()=>
                        {
                            if (ShipViewMode.IsInBattle())
                            {
                                // Hits and damage only count in battle. Outside battle the chain
                                // still runs to its end and then disappears.
                                hitCount ++;

                                if (owner.hasBuff)
                                {
                                    // With a buff, a hit damage of 10 and a multiplier bonus of
                                    // 0.5 give 10 × 1.5 = 15 for this hit. The multiplier is reset
                                    // to 1 straight after.
                                    damageMultiplier += settings.spellMonsterMashSeaMonsterDamageMultiplier;
                                }

                                enemyShipLogic.ApplyDamage( settings.spellSeaMonsterHitDamage * damageMultiplier, true /*poison danage*/ );

                                damageMultiplier = 1.0f;
                                                                
                                enemyShipLogic.animator.SetBool( "ShipHitKraken", true );
                                shipview.ShipViewSounds.Instance.OnSeaMonsterHitEnemy(seaMonsterBodyTransform);
                            }

                            // The position at the end of the ram is the start point for the return
                            // tween.
                            Vector3 myLocalPosition = seaMonsterBodyTransform.localPosition;

                            // Lifetime is checked only after a hit lands, because Attacking does
                            // not count time. As a result, the lifetime ending mid-attack does not
                            // cut the attack short.
                            if (totalTimeActive > owner.GetTimeToLive() || !ShipViewMode.IsInBattle())
                            {
                                myState = SeaMonsterState.Disappearing;
                                startedLeanTween = false;
                            }
                            else if (ShipViewMode.IsInBattle())
                            {
                                LeanTween.value( seaMonsterBodyTransform.gameObject, 0.0f, 1.0f, settings.spellSeaMonsterComeBackTime ).setOnUpdate( ( float t ) =>
                                {
                                    Vector3 pos = seaMonsterBodyTransform.localPosition;
                                    float interpolator = Mathf.Clamp01( shipview.ShipViewSettings.Instance.spellSeaMonsterReturnToBetweenTheShipsMotion.Evaluate( t ) );
                                    // x blends from the ram position toward the spawn x. At t = 1,
                                    // with the curve at 1, it is exactly the spawn x.
                                    pos.x = myLocalPosition.x * (1.0f - t) + settings.spellSeaMonsterSpawnXValue * interpolator * t;
                                    // z returns to the spawn depth, fully by t ≈ 0.77.
                                    pos.z = (monsterSpawnZValue * Mathf.Clamp01(t * 1.3f)) + (myLocalPosition.z * Mathf.Clamp01(1.0f - t * 1.3f)); // Snap towards next position

                                    seaMonsterBodyTransform.localPosition = pos;

                                    // Yaw turns from 90 to -90 degrees on the way back.
                                    seaMonsterBodyTransform.rotation = Quaternion.Euler(new Vector3(0.0f, 90.0f - t * 180.0f, 0.0f));

                                } )
                                .setOnComplete(()=>
                                {
                                    startedLeanTween = false;
                                    GoIntoIdleState();
                                });
                            }				
                        } );
                    } );
                } );
  
                startedLeanTween = true;
            }
        }
        else if (myState == SeaMonsterState.Disappearing)
        {
            if (!startedLeanTween)
            {
                // The start position is captured once so the tween blends from where the monster
                // was when it began leaving.
                Vector3 myLocalPosition = seaMonsterBodyTransform.localPosition;

                LeanTween.value( seaMonsterBodyTransform.gameObject, 0.0f, 1.0f, settings.spellSeaMonsterDisappearTime ).setOnUpdate( ( float t ) =>
                {
                    Vector3 pos = seaMonsterBodyTransform.localPosition;
                    float interpolator = settings.spellSeaMonsterDissapearMotion.Evaluate(t);
                    // x moves to the spawn x along the disappear curve while the shadow shrinks to
                    // zero. Completion sets Done for IsDone.
                    pos.x = myLocalPosition.x * (1.0f - interpolator) + settings.spellSeaMonsterSpawnXValue * interpolator;
                    seaMonsterBodyTransform.localPosition = pos;

                    Vector3 scale = seaMonsterShadowStartScale * (1.0f - t);
                    seaMonsterShadowTransform.localScale = scale;
                })
                .setOnComplete(()=>
                {
                    myState = SeaMonsterState.Done;
                });
                
                startedLeanTween = true;
            }
        }

        // Lifetime grows only outside attacks and stops one frame after passing the time to live,
        // so the > checks above stay true.
        if (myState != SeaMonsterState.Attacking && totalTimeActive <= owner.GetTimeToLive())
        {
            totalTimeActive += Time.deltaTime;
        }
    }

    /// <summary>
    /// Returns to Idling with a fresh dice timer, unless a frenzy mighty roar is still owed, in
    /// which case it roars.
    /// </summary>
    void GoIntoIdleState()
    {
        if (isInFrenzy && !hasDoneMightyRoar)
        {
            myState = SeaMonsterState.Roaring;
        }
        else
        {
            myState = SeaMonsterState.Idling;
            currentTimeInThisState = 0;
        }
    }

    /// <summary>
    /// Polled by the owner. Returns true once the disappear tween has finished.
    /// </summary>
    public bool IsDone()
    {
        return myState == SeaMonsterState.Done;
    }

    /// <summary>
    /// Re-arms the monster for reuse at runtime. It leaves frenzy, zeroes lifetime, dice timer and
    /// hit count, and places the body at spawn height and depth; baitCount is kept. It relies on
    /// fields set in Start.
    /// </summary>
    public void Reset()
    {
        if (!Application.isPlaying)
            return;
        LeaveFrenzyMode();
        totalTimeActive = 0;
        currentTimeInThisState = 0;
        myState = SeaMonsterState.Appearing;
        startedLeanTween = false;
        hitCount = 0;
        seaMonsterBodyTransform.localPosition = new Vector3(0, settings.spellSeaMonsterSpawnHeight, monsterSpawnZValue);
    }

    /// <summary>
    /// Zeroes hits and asks Update to count one more bait.
    /// </summary>
    public void ResetHitCount()
    {
        hitCount = 0;
        raiseBaitCount = true;
    }

    /// <summary>
    /// Each call shortens the dice interval again. For example, a 3 s interval lowered by 1 s
    /// becomes 2 s, then 1 s after a second call. It also counts a bait and turns on frenzy, so the
    /// next idle check forces a mighty roar if none has been done since LeaveFrenzyMode.
    /// </summary>
    public void EnterFrenzyMode()
    {
        raiseBaitCount = true;
        diceRollInterval -= settings.baitFrenzyDiceRollTimerLoweredBy;
        isInFrenzy = true;
    }

    /// <summary>
    /// Restores the dice interval from settings and clears frenzy and the mighty-roar flag.
    /// </summary>
    public void LeaveFrenzyMode()
    {
        diceRollInterval = settings.spellSeaMonsterTimeBetweenActions;
        isInFrenzy = false;
        hasDoneMightyRoar = false;
    }

    /// <summary>
    /// True while fewer baits have been counted than settings allow. A bait requested this frame
    /// only counts after the next Update.
    /// </summary>
    public bool CanTakeMoreBait()
    {
        return baitCount < settings.baitSeaMonsterAcceptsMax;
    }

    public bool IsInFrenzyMode()
    {
        return isInFrenzy;
    }
}
