/*
 * Runs a VR sword duel against one animated enemy. Update counts down the enemy's attack timer,
 * the parry and break windows, the clash meter and click blocking. The static events from
 * SwordCollision and EnemySwordCollision decide what each sword contact does. Three good parries
 * open a break window, and three counted break windows lead to a clash won by rapid clicks. A won
 * clash that leaves enemy health below 20 opens a disarm target. Many timers use Invoke with
 * method-name strings. Either side reaching zero health shows a result screen, which deactivates
 * this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class FencingLogic : MonoBehaviour {

    public Animator enemyAnim;
    /// <summary>
    /// Minimum sword speed, in world units per second as measured by GetSwordVelocity, for a swing
    /// to count as a parry or a break hit.
    /// </summary>
    float minSwingMagnitude = 10.0f;
    float stunTime = 1.0f;
    public Transform controller;
    public Transform sword;
    public GameObject swordCollider;
    Rigidbody swordRb;

    public Transform velObj;
    public TrailRenderer[] trail;
    /// <summary>
    /// Sampled each physics step; direction holds the previous minus the current position of
    /// velObj, and OnParry compares it against directionParry.
    /// </summary>
    Vector3 previousPos;
    Vector3 swordVelocity;
    float swordMagnitude;
    Vector3 direction;

    public Transform directionObj;
    /// <summary>
    /// Reference vectors for the three attacks; a parry needs the dot product of the normalized
    /// swing direction and the chosen vector above zero, that is, within 90 degrees of it.
    /// </summary>
    public Vector3 directionA;
    public Vector3 directionB;
    public Vector3 directionD;
    Vector3 directionParry;
    float directionDif;

    bool swordIsHit;

    /// <summary>
    /// Starts at 0 and EnemyAttack rerolls repeats, so the first attack is always index 1 or 2.
    /// </summary>
    int enemyLastAttack;
    bool enemyDanger = true;
    /// <summary>
    /// Seconds before an attack during which the warning target dangerA shows; it starts at 1.0 and
    /// becomes a quarter of each new attack delay.
    /// </summary>
    float dangerTimeWindow = 1.0f;
    bool enemyCanAttack = true;
    /// <summary>
    /// Countdown to the next attack: 2 seconds for the first one, then a random 0.5 to 1.0 seconds.
    /// </summary>
    float enemyAttackTime = 2.0f;
    float enemyAttackTimeMin = 0.5f;
    float enemyAttackTimeMax = 1.0f;

    bool parryNow = false;
    float parryTime;
    float parryTimeWindow = 1.0f;
    public Transform parryFX;
    public Transform enemyHitFX;
    public Transform playerHitFX;
    public Transform blockFX;
    public Transform breakFX;
    float fxOffset = 0.5f;
    public GameObject dangerText;
    public GameObject earlyText;
    public GameObject parryText;
    public GameObject breakText;
    public GameObject blockText;
    public GameObject playerCol;
    public GameObject dangerA;
    public GameObject parryActive;
    public GameObject parryA;
    public GameObject parryB;
    public GameObject parryD;
    public GameObject breakA;
    public GameObject breakB;
    public GameObject breakC;
    public GameObject breakD;
    /// <summary>
    /// parryCount starts at 0 and is compared before it is incremented, so the third good parry in
    /// a row breaks the enemy.
    /// </summary>
    int breakNum = 2;
    public GameObject disarmedA;
    public GameObject disarmedB;
    public GameObject disarmedC;
    public GameObject disarmedD;
    /// <summary>
    /// Indexed by parryCount from 0 up to breakNum, so it needs at least breakNum + 1 entries.
    /// </summary>
    public GameObject[] parryIcons;
    public GameObject hitCounter;
    public Text hitText;
    bool isBlocking = false;
    int parryCount = 0;
    /// <summary>
    /// Counts break windows in which at least one hit landed; when the third such window ends, a
    /// clash starts.
    /// </summary>
    int breakCount = 0;
    bool breakNow = false;
    float breakTime;
    float breakTimeWindow = 1.5f;
    float attackTimeWindow = 1.0f;
    /// <summary>
    /// hitNum is the combo within the current break window and feeds hitText; highestHitNum keeps
    /// the best combo for both end screens.
    /// </summary>
    int hitNum = 0;
    int highestHitNum = 0;
    int lastHitAnim = 0;

    bool clashNow;
    public Transform clashSword;
    /// <summary>
    /// Ranges from 0 to 1 and starts at 0.5; each click adds 0.1 and it drains 0.3 per second, so
    /// with no clicks it empties in about 1.7 seconds.
    /// </summary>
    float clashMeter = 0.5f;
    float clashIncreaseAmt = 0.1f;
    float clashDecreaseMult = 0.3f;
    public Transform enemyClashJoint;
    public GameObject clashTut;
    public GameObject enemyHealthVisual;
    public Transform enemyHealthBar;
    /// <summary>
    /// Health values are written straight into the health bar's x scale, so 100 health gives a
    /// scale of 100.
    /// </summary>
    float enemyHealth = 100f;
    float breakDamageToEnemy = 1.0f;
    float clashDamageToEnemy = 20f;
    public GameObject disarmA;
    /// <summary>
    /// A won clash that leaves enemy health below this opens the disarm target instead of a new
    /// break window.
    /// </summary>
    float disarmEnemyHealth = 20f;
    float disarmTimeWindow = 1.75f;

    public Transform playerHealthBar;
    float playerHealth = 100f;
    float hitDamageToPlayer = 5f;
    float clashDamageToPlayer = 40f;

    public Transform enemySword;
    Rigidbody enemySwordRb;
    bool enemyDisarmed;

    bool enemyIsDead;
    bool playerIsDead;
    public GameObject gameOverScreen;
    public GameObject winScreen;
    public Text winHitText;
    public Text loseHitText;

    void Start () {
        swordRb = sword.GetComponent<Rigidbody>();
        enemySwordRb = enemySword.GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable stops the static events from reaching this
    /// object while it is inactive, including after a result screen deactivates it.
    /// </summary>
    void OnEnable()
    {
        SwordCollision.OnDanger += OnDanger;
        SwordCollision.OnParry += OnParry;
        SwordCollision.OnBreak += OnBreak;
        SwordCollision.OnDisarm += OnDisarm;
        SwordCollision.OnDisarmed += OnDisarmed;
        EnemySwordCollision.OnEnemySwordCollide += OnEnemySwordCol;

    }

    void OnDisable()
    {
        SwordCollision.OnDanger -= OnDanger;
        SwordCollision.OnParry -= OnParry;
        SwordCollision.OnBreak -= OnBreak;
        SwordCollision.OnDisarm -= OnDisarm;
        SwordCollision.OnDisarmed -= OnDisarmed;
        EnemySwordCollision.OnEnemySwordCollide -= OnEnemySwordCol;
    }

    /// <summary>
    /// Once the enemy is dead or disarmed, only the player death check still runs; after the player
    /// dies, OnPlayerDead runs and deactivates this object through ShowGameOver.
    /// </summary>
    void Update () {
        if (!playerIsDead)
        {
            if (!enemyIsDead)
            {
                if (!enemyDisarmed)
                {
                    if (enemyCanAttack)
                    {
                        // Example with the first delay of 2.0 and a window of 1.0: the warning
                        // shows from 1.0 seconds left down to 0, then the attack fires, and a new
                        // delay such as 0.8 sets the window to 0.2.
                        enemyAttackTime -= Time.deltaTime;

                        if (enemyAttackTime < dangerTimeWindow && enemyAttackTime > 0)
                        {
                            dangerA.SetActive(true);
                        }

                        if (enemyAttackTime < 0)
                        {
                            dangerA.SetActive(false);
                            EnemyAttack();
                            enemyAttackTime = Random.Range(enemyAttackTimeMin, enemyAttackTimeMax);
                            dangerTimeWindow = enemyAttackTime / 4;
                        }
                    }

                    if (parryNow)
                    {
                        // If no good parry or enemy sword hit closes the parry window first, it
                        // closes here after parryTimeWindow seconds.
                        parryTime -= Time.deltaTime;

                        if (parryTime < 0)
                        {
                            DespawnParrys();
                        }
                    }

                    if (breakNow)
                    {
                        // An unused break window lasts breakTimeWindow; a first hit cuts the
                        // remaining time to attackTimeWindow.
                        breakTime -= Time.deltaTime;

                        if (breakTime < 0)
                        {
                            DespawnBreak();
                        }
                    }

                    if (clashNow)
                    {
                        if (GvrControllerInput.ClickButtonDown)
                        {
                            clashMeter += clashIncreaseAmt;
                            if (clashMeter > 1.0f)
                            {
                                ClashWon();
                            }
                        }

                        // The meter drains after any click in the same frame; ClashWon leaves the
                        // meter above 1, so ClashLost cannot follow it in that frame.
                        clashMeter -= Time.deltaTime * clashDecreaseMult;
                        if (clashMeter < 0)
                        {
                            ClashLost();
                        }

                        enemyAnim.SetFloat("ClashMeter", clashMeter);
                        // Keeps the player's clash sword at the z depth of the enemy's clash
                        // joint, so the two blades stay together as the animation moves.
                        clashSword.position = new Vector3(clashSword.position.x, clashSword.position.y, enemyClashJoint.position.z);
                    }

                    // Holding the click outside a clash swaps the sword for clashSword, and enemy
                    // hits deal no damage until the button is released.
                    if (!clashNow)
                    {
                        if (GvrControllerInput.ClickButtonDown)
                        {
                            PlayerIsBlocking();
                        }
                        if (GvrControllerInput.ClickButtonUp)
                        {
                            PlayerNotBlocking();
                        }
                    }

                    // Waits for any running clash to finish; OnEnemyDead sets enemyIsDead, so this
                    // check fires only once.
                    if (enemyHealth <= 0 && !clashNow)
                    {
                        OnEnemyDead();
                        PlayerNotBlocking();
                    }
                }
            }

            if (playerHealth <= 0)
            {
                playerIsDead = true;
            }
        }
        else
        {
            OnPlayerDead();
        }
	}

    /// <summary>
    /// Time.deltaTime inside FixedUpdate returns the fixed step, so the speed is in units per
    /// second of physics time.
    /// </summary>
    void FixedUpdate()
    {
        GetSwordVelocity();
        SwordTrailTime();
    }

    void PlayerIsBlocking()
    {
        isBlocking = true;
        sword.gameObject.SetActive(false);
        clashSword.gameObject.SetActive(true);
    }

    void PlayerNotBlocking()
    {
        isBlocking = false;
        sword.gameObject.SetActive(true);
        clashSword.gameObject.SetActive(false);
    }

    /// <summary>
    /// Detaches the sword from the controller and throws it with random force and spin as a physics
    /// body; PlayerSwordReset brings it back after stunTime seconds.
    /// </summary>
    void PlayerSwordIsHit()
    {
        swordCollider.SetActive(false);
        swordIsHit = true;
        sword.parent = transform;
        swordRb.isKinematic = false;
        swordRb.AddForce(new Vector3(Random.Range(-100f, 100f), 500f, Random.Range(30f, 200f)));
        swordRb.AddTorque(new Vector3(-100000f, Random.Range(-1000f, 1000f), Random.Range(-1000f, 1000f)));
        Invoke("PlayerSwordReset", stunTime);
    }

    /// <summary>
    /// Makes the rigidbody kinematic again and reattaches the sword to the controller at zero local
    /// offset and rotation before re-enabling its collider.
    /// </summary>
    void PlayerSwordReset()
    {
        swordIsHit = false;
        swordRb.isKinematic = true;
        swordRb.velocity = Vector3.zero;
        sword.parent = controller;
        sword.localPosition = Vector3.zero;
        sword.localEulerAngles = Vector3.zero;
        swordCollider.SetActive(true);        
    }

    void GetSwordVelocity()
    {
        // Example: velObj moving 0.2 units along z in a 0.02 second step gives a speed of 10,
        // which is not above minSwingMagnitude.
        direction = previousPos - velObj.position;
        swordVelocity = direction / Time.deltaTime;
        swordMagnitude = swordVelocity.magnitude;
        previousPos = velObj.position;
    }

    /// <summary>
    /// Above 15 units per second, every trail is set to 0.3 seconds; below that, each trail's time
    /// shrinks by one step per call until it reaches zero or just below.
    /// </summary>
    void SwordTrailTime()
    {
        if (swordMagnitude > 15f)
        {
            for (int i = 0; i < trail.Length; i++)
            {
                trail[i].time = 0.3f;
            }
        }
        else
        {
            for (int i = 0; i < trail.Length; i++)
            {
                if (trail[i].time > 0)
                {
                    trail[i].time -= Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Enables playerCol and opens the parry window, then the chosen attack sets its animation
    /// trigger, the direction a parry must match and its parry target.
    /// </summary>
    void EnemyAttack()
    {
        playerCol.SetActive(true);
        parryNow = true;
        parryTime = parryTimeWindow;
        int attackAnim = Random.Range(0, 3);

        // Integer Random.Range excludes 3, so this loop rerolls until one of the two other attacks
        // comes up.
        while (attackAnim == enemyLastAttack)
        {
            attackAnim = Random.Range(0, 3);
        }

        enemyLastAttack = attackAnim;

        switch (attackAnim)
        {
            case 0:
                enemyAnim.SetTrigger("AttackA");
                directionParry = directionA;
                SpawnParryA();
                break;

            case 1:
                enemyAnim.SetTrigger("AttackD");
                directionParry = directionD;
                SpawnParryD();
                break;

            case 2:
                enemyAnim.SetTrigger("AttackB");
                directionParry = directionB;
                SpawnParryB();
                break;
        }
    }

    void GetSwingDirection()
    {
        // A zero direction leaves directionDif from an earlier swing unchanged.
        if (direction != Vector3.zero)
        {
            directionDif = Vector3.Dot(direction.normalized, directionParry.normalized);
        }
    }

    void SpawnParryA()
    {
        parryA.SetActive(true);
        parryActive.SetActive(true);
    }
    void SpawnParryB()
    {
        parryB.SetActive(true);
        parryActive.SetActive(true);
    }
    void SpawnParryD()
    {
        parryD.SetActive(true);
        parryActive.SetActive(true);
    }

    /// <summary>
    /// Closes every parry target whichever attack opened it, and rearms the timer for the next
    /// window.
    /// </summary>
    void DespawnParrys()
    {
        parryA.SetActive(false);
        parryB.SetActive(false);
        parryD.SetActive(false);
        parryActive.SetActive(false);
        parryNow = false;
        parryTime = parryTimeWindow;
    }

    void ShowParryFX()
    {
        parryFX.gameObject.SetActive(true);
    }

    void ShowBlockFX()
    {
        blockFX.gameObject.SetActive(true);
    }

    void ShowEnemyHitFX()
    {
        enemyHitFX.gameObject.SetActive(true);
    }

    void ShowPlayerHitFX()
    {
        playerHitFX.gameObject.SetActive(true);
    }

    void ShowBreakFX()
    {
        breakA.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only a swing faster than minSwingMagnitude and within 90 degrees of directionParry counts;
    /// it disables playerCol, which EnemyAttack had enabled.
    /// </summary>
    void OnParry()
    {
        GetSwingDirection();

        if (swordMagnitude > minSwingMagnitude && directionDif > 0)
        {
            playerCol.SetActive(false);
            ShowParryFX();
            parryIcons[parryCount].SetActive(true);
            // The third good parry stops attacks and opens the break window with all four targets;
            // earlier ones stun the enemy and count the parry.
            if (parryCount >= breakNum)
            {
                enemyCanAttack = false;
                enemyAnim.SetTrigger("Break");
                DespawnParrys();
                HideGoodParry();
                ShowBreak();
                SpawnBreak();   
                parryCount = 0;           
            }
            else
            {
                enemyAnim.SetTrigger("Stun");
                DespawnParrys();
                ShowGoodParry();
                parryCount++;
            }
            // Either way, the next attack is rescheduled 0.5 to 1.0 seconds away; while
            // enemyCanAttack is false, the timer simply waits in Update.
            enemyAttackTime = Random.Range(enemyAttackTimeMin, enemyAttackTimeMax);
            
        }
    }

    /// <summary>
    /// Each fast enough hit on a break target plays a hit animation different from the last one and
    /// deals 1 damage; the first hit of a window counts it in breakCount, leaves 1 second of window
    /// and clears the icons and counter 1.25 seconds later.
    /// </summary>
    void OnBreak()
    {
        if (swordMagnitude > minSwingMagnitude)
        {
            if(hitNum == 0)
            {
                ShowBreakFX();
                breakTime = attackTimeWindow;
                breakCount++;
                hitCounter.SetActive(true);
                Invoke("ResetParryIcon", breakTime + 0.25f);
            }

            int swingAnim = Random.Range(0, 3);

            while (swingAnim == lastHitAnim)
            {
                swingAnim = Random.Range(0, 3);
            }

            switch (swingAnim)
            {
                case 0:
                    enemyAnim.SetTrigger("HitA");
                    break;

                case 1:
                    enemyAnim.SetTrigger("HitB");
                    break;

                case 2:
                    enemyAnim.SetTrigger("HitC");
                    break;
            }
            lastHitAnim = swingAnim;

            DamageEnemy(breakDamageToEnemy);
            hitNum++;
            if(hitNum >= highestHitNum)
            {
                highestHitNum = hitNum;
            }
            hitText.text = hitNum.ToString();
        }
    }

    void ResetParryIcon()
    {
        for (int i = 0; i < parryIcons.Length; i++)
        {
            parryIcons[i].SetActive(false);
        }
        hitCounter.SetActive(false);
        hitText.text = "0";
    }

    /// <summary>
    /// Example: 15 health minus 20 from a clash gives -5; the bar's scale is clamped to 0, but
    /// enemyHealth stays at -5.
    /// </summary>
    void DamageEnemy(float amt)
    {
        ShowEnemyHitFX();
        enemyHealth -= amt;
        enemyHealthBar.localScale = new Vector3(enemyHealth, 1.0f, 1.0f);

        if (enemyHealthBar.localScale.x < 0)
        {
            enemyHealthBar.localScale = new Vector3(0, 1.0f, 1.0f);
        }
    }

    void DamagePlayer(float amt)
    {
        ShowPlayerHitFX();
        playerHealth -= amt;
        playerHealthBar.localScale = new Vector3(playerHealth, 1.0f, 1.0f);

        if (playerHealthBar.localScale.x < 0)
        {
            playerHealthBar.localScale = new Vector3(0, 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Opens all four break targets for 1.5 seconds unless a first hit in OnBreak shortens the
    /// window.
    /// </summary>
    void SpawnBreak()
    {
        breakNow = true;
        breakTime = breakTimeWindow;
        breakA.SetActive(true);
        breakB.SetActive(true);
        breakC.SetActive(true);
        breakD.SetActive(true);
    }

    /// <summary>
    /// Ends the break window and clears the combo and the parry count; with fewer than three
    /// counted windows, attacks resume after 0.5 to 1.0 seconds, otherwise a clash starts.
    /// </summary>
    void DespawnBreak()
    {
        breakA.SetActive(false);
        breakB.SetActive(false);
        breakC.SetActive(false);
        breakD.SetActive(false);
        breakNow = false;
        breakTime = breakTimeWindow;
        HideBreak();
        hitNum = 0;
        parryCount = 0;
        enemyAnim.SetTrigger("Idle");
        if (breakCount < 3)
        {
            enemyCanAttack = true;
            enemyAttackTime = Random.Range(enemyAttackTimeMin, enemyAttackTimeMax);
        }
        else
        {
            StartClash();
        }
    }

    /// <summary>
    /// The meter starts counting clicks at once, while the clash sword and tutorial appear 0.7
    /// seconds later through ShowClash.
    /// </summary>
    void StartClash()
    {
        clashMeter = 0.5f;
        clashNow = true;
        enemyAnim.SetTrigger("Clash");
        Invoke("ShowClash", 0.7f);
    }

    void ShowClash()
    {
        clashTut.SetActive(true);
        sword.gameObject.SetActive(false);
        clashSword.gameObject.SetActive(true);        
    }

    /// <summary>
    /// Example: an enemy at 35 health takes 20 and drops to 15, below 20, so the disarm target
    /// opens; at 50 it drops to 30, the counters reset and a fresh break window opens.
    /// </summary>
    void ClashWon()
    {
        clashTut.SetActive(false);
        clashNow = false;
        sword.gameObject.SetActive(true);
        clashSword.gameObject.SetActive(false);
        DamageEnemy(clashDamageToEnemy);
        if(enemyHealth < disarmEnemyHealth)
        {
            DisarmReady();
        }
        else
        {
            parryCount = 0;
            breakCount = 0;
            enemyAnim.SetTrigger("Break");
            ShowBreak();
            SpawnBreak();
        }
        
    }

    /// <summary>
    /// Resets the counters and timers, resumes attacks after the full 1.0 second delay, and the
    /// player takes 40 damage.
    /// </summary>
    void ClashLost()
    {
        clashTut.SetActive(false);

        enemyAnim.SetTrigger("Danger");
        clashNow = false;
        parryCount = 0;
        breakCount = 0;
        enemyCanAttack = true;
        enemyAttackTime = enemyAttackTimeMax;
        parryTime = parryTimeWindow;
        breakTime = breakTimeWindow;
        sword.gameObject.SetActive(true);
        clashSword.gameObject.SetActive(false);
        DamagePlayer(clashDamageToPlayer);
    }

    /// <summary>
    /// Stops attacks and closes every window, then shows the disarm target for 1.75 seconds;
    /// HideDisarm afterwards re-enables attacks, though Update skips them once the enemy is
    /// disarmed.
    /// </summary>
    void DisarmReady()
    {
        parryCount = 0;
        breakCount = 0;
        enemyCanAttack = false;
        parryNow = false;
        breakNow = false;
        clashNow = false;
        enemyAnim.SetTrigger("DisarmReady");
        disarmA.SetActive(true);
        Invoke("HideDisarm", disarmTimeWindow);
        ShowBreak();
    }

    void HideDisarm()
    {
        disarmA.SetActive(false);
        enemyCanAttack = true;
        enemyAttackTime = enemyAttackTimeMax;
        parryTime = parryTimeWindow;
        breakTime = breakTimeWindow;
        if (!enemyDisarmed)
        {
            HideBreak();
        }
    }

    /// <summary>
    /// Throws the enemy's sword off as a physics body and opens the four disarmed targets; hitting
    /// one of them calls OnDisarmed, which ends the duel, while health is kept just above zero for
    /// the bar.
    /// </summary>
    void OnDisarm()
    {
        disarmA.SetActive(false);
        enemyDisarmed = true;
        enemyAnim.SetTrigger("Disarmed");
        enemySword.parent = transform;
        enemySwordRb.isKinematic = false;
        enemySwordRb.AddForce(new Vector3(Random.Range(-200f, -50f), 400f, Random.Range(10f, 70f)));
        enemySwordRb.AddTorque(new Vector3(-100000f, Random.Range(-1000f, 1000f), Random.Range(-1000f, 1000f)));
        disarmedA.SetActive(true);
        disarmedB.SetActive(true);
        disarmedC.SetActive(true);
        disarmedD.SetActive(true);
        enemyHealth = 0.001f;
        enemyHealthBar.localScale = new Vector3(enemyHealth, 1.0f, 1.0f);

    }

    void OnDisarmed()
    {
        disarmedA.SetActive(false);
        disarmedB.SetActive(false);
        disarmedC.SetActive(false);
        disarmedD.SetActive(false);
        OnEnemyDead();
        HideBreak();
    }

    /// <summary>
    /// breakCount is zeroed before DespawnBreak, so that call re-enables attacks instead of
    /// starting a clash; the Idle trigger it sets is then cleared so Dead plays, and the win screen
    /// follows after 2 seconds.
    /// </summary>
    void OnEnemyDead()
    {
        enemyIsDead = true;
        breakCount = 0;
        DespawnParrys();
        DespawnBreak();
        enemyAnim.ResetTrigger("Idle");
        enemyAnim.SetTrigger("Dead");
        Invoke("ShowWinScreen", 2.0f);
    }

    /// <summary>
    /// Hitting the warning target hides it, plays the Danger animation and pushes the next attack
    /// to 3 seconds away; the warning text hides after enemyAttackTimeMin seconds.
    /// </summary>
    void OnDanger()
    {
        playerCol.SetActive(true);
        enemyAnim.SetTrigger("Danger");
        dangerA.SetActive(false);
        enemyAttackTime = 3.0f;
        ShowDanger();
    }

    void ShowDanger()
    {
        dangerText.SetActive(true);
        Invoke("HideDanger", enemyAttackTimeMin);
    }
    void HideDanger()
    {
        dangerText.SetActive(false);
    }


    void ShowGoodParry()
    {
        parryText.SetActive(true);
        Invoke("HideGoodParry", enemyAttackTimeMin);
    }
    void HideGoodParry()
    {
        parryText.SetActive(false);
    }

    void ShowBreak()
    {
        breakText.SetActive(true);
    }
    void HideBreak()
    {
        breakText.SetActive(false);
    }

    /// <summary>
    /// Closes the parry window and disables playerCol after one enemy sword contact; a held block
    /// shows the block effect, otherwise the player loses 5 health.
    /// </summary>
    void OnEnemySwordCol()
    {
        DespawnParrys();
        playerCol.SetActive(false);
        if (isBlocking)
        {
            ShowBlockFX();
        }
        if (!isBlocking)
        {
            DamagePlayer(hitDamageToPlayer);
        }
    }

    /// <summary>
    /// CancelInvoke drops pending timed calls such as the win screen, then the sword is thrown as
    /// in PlayerSwordIsHit, with no reset scheduled.
    /// </summary>
    void OnPlayerDead()
    {
        CancelInvoke();
        swordCollider.SetActive(false);
        swordIsHit = true;
        sword.parent = transform;
        swordRb.isKinematic = false;
        swordRb.AddForce(new Vector3(Random.Range(-100f, 100f), 500f, Random.Range(30f, 200f)));
        swordRb.AddTorque(new Vector3(-100000f, Random.Range(-1000f, 1000f), Random.Range(-1000f, 1000f)));
        ShowGameOver();
        DespawnParrys();
        DespawnBreak();
        HideDanger();
    }
    /// <summary>
    /// Deactivating this object stops Update and, through OnDisable, unsubscribes from the
    /// collision events.
    /// </summary>
    void ShowGameOver()
    {
        gameOverScreen.SetActive(true);
        gameObject.SetActive(false);
        loseHitText.text = highestHitNum.ToString();
    }
    void ShowWinScreen()
    {
        winScreen.SetActive(true);
        gameObject.SetActive(false);
        winHitText.text = highestHitNum.ToString();
    }


}
