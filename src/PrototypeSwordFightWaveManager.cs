/*
 * Runs the prototype sword-fight mode. Update spawns a sword-fighting runner on a free lane every
 * 2 to 5 seconds and gives it a random pose from swordPosesHolder. It also turns on the three
 * thrower objects as their times pass and switches the sword between attack and block with the
 * Daydream click button. OnTriggerEnter damages the player from thrown or enemy swords unless
 * blocking, and a blocked enemy sword makes that enemy play its blocked animation. Health,
 * immunity and game over run through HealthMinus and EndGame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrototypeSwordFightWaveManager : MonoBehaviour
{
	public SwordfightingEnemy[] enemies;

	public Transform pathHolder;

	public GameObject[] throwingEnemy;
	public float[] throwingEnemyEnableTime;

	float speedMin = 3;
	float speedMax = 7;

	float nextTime;
	float totalTime;

	Transform[] paths;
	bool[] activePaths;

	public Transform swordPosesHolder;
	Transform[] swordPoses;

	private int health;

	public GameObject[] crosses;

	private float damageTimer;
	private bool canBeDamaged = true;
	private float damageImmuneTime = 0.5f;

	public Transform playerDamageFX;
	public Collider playerCollider;

	public Transform swordVisual;
	public Transform swordPosNormal;
	public Transform swordPosBlock;
	public GameObject swordCollider;
	public GameObject swordTrigger;
	public GameObject blockCollider;
	public bool isBlocking;

	public GameObject gameOverCanvas;
	private bool isGameOver;

	public static int thrownSwordHitCount;
	public static int enemyHitCount;

	public Text thrownSwordHitText;
	public Text enemyHitText;


	void Awake()
	{
		thrownSwordHitCount = 0;
		enemyHitCount = 0;

		health = crosses.Length;

		// First spawn after 3 seconds.
		nextTime = 3;

		int _numberOfPaths = pathHolder.childCount;

		paths = new Transform[_numberOfPaths];
		activePaths = new bool[_numberOfPaths];

		for(int i = 0; i < _numberOfPaths; i++)
		{
			Transform path = pathHolder.GetChild(i);
			paths[i] = EvbeDex.Find.ChildTransformByName(this, path, "Spawn");
		}

		int _numberOfPoses = swordPosesHolder.childCount;

		swordPoses = new Transform[_numberOfPoses];

		for(int i = 0; i < _numberOfPoses; i++)
		{
			// Only direct children of swordPosesHolder are used as poses.
			swordPoses[i] = swordPosesHolder.GetChild(i);
		}

		gameOverCanvas.SetActive(false);
	}

	void Update () 
	{
		if(!isGameOver)
		{
			nextTime -= Time.deltaTime;

			if(nextTime <= 0)
			{
				SpawnNewEnemy();
				nextTime = Random.Range(2f, 5f);
			}

			damageTimer -= Time.deltaTime;

			if(damageTimer <= 0)
			{
				canBeDamaged = true;
			}

			// Throwers are handled only when there are exactly three, and throwingEnemyEnableTime
			// needs at least three entries. Each time is checked every frame, so each object is
			// set active again on every frame after its time.
			if (throwingEnemy.Length == 3)
			{
    			if (throwingEnemyEnableTime[0] < Time.timeSinceLevelLoad)
    			{
    				throwingEnemy[0].SetActive(true);
    			}
    			
    			if(throwingEnemyEnableTime[1] < Time.timeSinceLevelLoad)
    			{
    				throwingEnemy[1].SetActive(true);
    			}
    			
    			if(throwingEnemyEnableTime[2] < Time.timeSinceLevelLoad)
    			{
    				throwingEnemy[2].SetActive(true);
    			}
			}

			// Button down moves the visible sword to the block pose and swaps the sword collider
			// and trigger for the block collider; button up reverses both.
			if(TButt.TBDaydreamController.GetButtonDown(TButt.TBAVRInputType.ClickButton))
			{
				isBlocking = true;

				swordVisual.localPosition = swordPosBlock.localPosition;
				swordVisual.localRotation = swordPosBlock.localRotation;

				swordCollider.SetActive(false);
				swordTrigger.SetActive(false);
				blockCollider.SetActive(true);
			}

			if(TButt.TBDaydreamController.GetButtonUp(TButt.TBAVRInputType.ClickButton))
			{
				isBlocking = false;

				swordVisual.localPosition = swordPosNormal.localPosition;
				swordVisual.localRotation = swordPosNormal.localRotation;

				swordCollider.SetActive(true);
				swordTrigger.SetActive(true);
				blockCollider.SetActive(false);
			}
		}
	}

	void SpawnNewEnemy()
	{
		for(int i = 0; i < enemies.Length; i++)
		{
			if(enemies[i].enemyIsActive == false)
			{
				int counter = 0;

				// Up to nine random lanes are tried for the first inactive runner only.
				while (++counter < 10) 
				{
					int randomLane = Random.Range(0, paths.Length);

					if(activePaths[randomLane] == false)
					{
						Transform path = paths[randomLane];
						float speed = Random.Range(speedMin, speedMax);

						// The random pose is passed to the runner along with its lane and speed.
						Transform dropSword = swordPoses[Random.Range(0, swordPoses.Length)];

						enemies[i].ResetPos(path.position, path.forward, speed, dropSword);

						activePaths[randomLane] = true;

						enemies[i].onEnemyRemoved = delegate() {
							activePaths[randomLane] = false;
						};

						return;
					}
				}

				DebugText.Print("Found no clear paths!");

				return;
			}
		}
	}

	public void HealthMinus(Vector3 hitPos)
	{
		if(canBeDamaged)
		{
			playerDamageFX.gameObject.SetActive(false);

			health--;
			playerDamageFX.position = hitPos;
			playerDamageFX.gameObject.SetActive(true);
			crosses[health].SetActive(true);
		}

		// Immunity restarts on every call, even one that did no damage.
		canBeDamaged = false;
		damageTimer = damageImmuneTime;

		if(health <= 0)
			EndGame();
	}

	void EndGame()
	{
		// Stops spawning, thrower activation and blocking input in Update.
		isGameOver = true;

		gameOverCanvas.SetActive(true);
		thrownSwordHitText.text = thrownSwordHitCount.ToString();
		enemyHitText.text = enemyHitCount.ToString();

        for(int i = 0; i < enemies.Length; i++)
        {
            enemies[i].gameObject.SetActive(false);
        }

		for(int i = 0; i < throwingEnemy.Length; i++)
		{
			throwingEnemy[i].gameObject.SetActive(false);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		// A thrown sword hurts only when the player is not blocking.
		if(col.gameObject.name == "ThrowerSword" && !isBlocking)
		{
			RaycastHit hit;

			// Fallback damage position, used when a ray straight ahead from this transform hits
			// nothing; otherwise the effect appears at the ray's hit point.
			Vector3 hitPos = new Vector3(0, 1.6f, 0.35f);

			if(Physics.Raycast(transform.position, transform.forward, out hit))
			{
				hitPos = hit.point;
			}

			HealthMinus(hitPos);
		}

		if(col.gameObject.name == "SwordCollider")
		{
            if(!isBlocking)
            {
                RaycastHit hit;

                Vector3 hitPos = new Vector3(0, 1.6f, 0.35f);

                if(Physics.Raycast(transform.position, transform.forward, out hit))
                {
                    hitPos = hit.point;
                }

                HealthMinus(hitPos);
            }

			if(isBlocking)
			{
				// The enemy is looked up on the root of the sword's hierarchy, so the sword must
				// sit under a root that has SwordfightingEnemy.
				SwordfightingEnemy enemy = col.transform.root.GetComponent<SwordfightingEnemy>();
				enemy.SetHitBlockedAnim();
			}
		}
	}
}
