/*
 * Runs the wave mode. While the game is on, Update spawns either a rolling barrel or a running
 * enemy every 1 to 2 seconds (the first after 2), resets throwers as their enable times pass, and
 * lifts damage immunity when its timer runs out. Lanes are the Spawn children of pathHolder.
 * activePaths marks lanes taken by runners, and each runner's onEnemyRemoved callback clears its
 * lane. Player hits from OnTriggerEnter go through HealthMinus, which shows one more cross per hit
 * and calls EndGame when health reaches zero. Barrel is a pooled rolling hazard that explodes when
 * hit or when caught in another explosion.
 */
using UnityEngine;
using UnityEngine.UI;

public class HoardWaveManager : MonoBehaviour
{
	public HoardRunningEnemy[] enemies;

	public Transform pathHolder;

	public GameObject rollingBarrelPrefab;
	public GameObject barrelExplosionPrefab;

	private Barrel[] barrels;

	public HoardThrowerEnemy[] throwingEnemy;
	public float[] throwingEnemyEnableTime;
	private int throwingEnemySpawnCounter;

	float speedMin = 3;
	float speedMax = 7;

	float nextTime;
	float totalTime;

	Transform[] paths;
	/// <summary>
	/// True while a runner uses that lane. Barrels read this flag but never set it.
	/// </summary>
	bool[] activePaths;

	private int health;

	public GameObject[] crosses;

	private float damageTimer;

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

	/// <summary>
	/// Both counts are reset in Awake and shown by EndGame. HoardThrowerEnemy raises
	/// thrownSwordHitCount each time a thrown object is deflected.
	/// </summary>
	public static int thrownSwordHitCount;
	public static int enemyHitCount;

	public Text thrownSwordHitText;
	public Text enemyHitText;

	private bool canBeDamaged = true;
	private float damageImmuneTime = 0.5f;

	void Awake()
	{
		thrownSwordHitCount = 0;
		enemyHitCount = 0;

		// Health equals the number of crosses, one cross for each point lost.
		health = crosses.Length;

		nextTime = 2;

		int _numberOfPaths = pathHolder.childCount;

		paths = new Transform[_numberOfPaths];
		activePaths = new bool[_numberOfPaths];

		for(int i = 0; i < _numberOfPaths; i++)
		{
			Transform path = pathHolder.GetChild(i);
			// Each lane's spawn point is its child named "Spawn".
			paths[i] = EvbeDex.Find.ChildTransformByName(this, path, "Spawn");
		}

		gameOverCanvas.SetActive(false);

		//barrel stuff

		int _num = 3;

		// Three barrels are pooled for the whole game, each with its own explosion effect.
		barrels = new Barrel[_num];

		for(int i = 0; i < _num; i++)
		{
			GameObject newBarrel = Instantiate(rollingBarrelPrefab);

			barrels[i] = newBarrel.AddComponent<Barrel>();
			barrels[i].explosion = Instantiate(barrelExplosionPrefab).GetComponent<ParticleSystem>();
		}
	}

	void Update () 
	{
		if(!isGameOver)
		{
			nextTime -= Time.deltaTime;

			if(nextTime <= 0)
			{
				SpawnNewEnemy();
				nextTime = Random.Range(1f, 2f);
			}

			damageTimer -= Time.deltaTime;

			if(damageTimer <= 0)
			{
				canBeDamaged = true;
			}

			// Thrower i is reset once Time.timeSinceLevelLoad passes throwingEnemyEnableTime[i]. The counter
			// advances one entry per frame, so the enable times are expected in ascending order.
			if(throwingEnemySpawnCounter < throwingEnemyEnableTime.Length && Time.timeSinceLevelLoad > throwingEnemyEnableTime[throwingEnemySpawnCounter])
			{
				if(throwingEnemySpawnCounter < throwingEnemy.Length)
					throwingEnemy[throwingEnemySpawnCounter].Reset();

				throwingEnemySpawnCounter++;
			}
		}
	}

	void SpawnNewEnemy()
	{
		// One call in five tries to place a barrel and returns whether or not one is placed, so
		// that call never spawns a runner.
		if(Random.value < 0.2f)
		{
			for(int i = 0; i < barrels.Length; i++)
			{
				if(!barrels[i].isActive)
				{
					// Each inactive barrel gets one random lane; if that lane is taken, the next
					// barrel is tried.
					int randomLane = Random.Range(0, paths.Length);

					if(activePaths[randomLane] == false)
					{
						Transform path = paths[randomLane];
						barrels[i].ResetPos(path);

						return;
					}
				}
			}

			return;
		}

		// Only the first inactive runner is placed, and the method returns after it either way.
		for(int i = 0; i < enemies.Length; i++)
		{
			if(enemies[i].enemyIsActive == false)
			{
				int counter = 0;

				// ++counter runs from 1 to 9, so up to nine random lanes are tried.
				while (++counter < 10) 
				{
					int randomLane = Random.Range(0, paths.Length);

					if(activePaths[randomLane] == false)
					{
						Transform path = paths[randomLane];
						float speed = Random.Range(speedMin, speedMax);

						enemies[i].ResetPos(path.position, path.forward, speed);

						activePaths[randomLane] = true;

						// randomLane is declared inside the loop, so each callback frees the lane
						// its own runner took. Assigning with = replaces any earlier callback on
						// that runner.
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
		// During immunity no health is lost, but the timer below still restarts, so hits in quick
		// succession keep the player immune.
		if(canBeDamaged)
		{
			playerDamageFX.gameObject.SetActive(false);

			health--;
			playerDamageFX.position = hitPos;
			playerDamageFX.gameObject.SetActive(true);
			// The cross is shown after the decrement: with three crosses, the first hit reveals
			// crosses[2] and the third reveals crosses[0].
			crosses[health].SetActive(true);
		}

		canBeDamaged = false;
		damageTimer = damageImmuneTime;

		if(health <= 0)
			EndGame();
	}

	void EndGame()
	{
		// Stops Update from spawning, resetting throwers and lifting immunity.
		isGameOver = true;

		gameOverCanvas.SetActive(true);
		thrownSwordHitText.text = thrownSwordHitCount.ToString();
		enemyHitText.text = enemyHitCount.ToString();

        for(int i = 0; i < enemies.Length; i++)
        {
            enemies[i].gameObject.SetActive(false);
        }

		for(int k = 0; k < throwingEnemy.Length; k++)
		{
			throwingEnemy[k].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The player is hurt as in the prototype mode: a thrown bottle or a runner's sword entering
	/// the player's collider on this object. There is no blocking here.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		// Colliders are matched by object name, so renaming either object stops it from hurting
		// the player.
		if(col.gameObject.name == "ThrowerSword" || col.gameObject.name == "SwordCollider")
		{
			HealthMinus(col.transform.position);
		}
	}

	/// <summary>
	/// Pooled barrel that rolls down a lane, can be struck by the sword, and explodes, setting off
	/// nearby explodables through BarrelExplodable.
	/// </summary>
	public class Barrel : MonoBehaviour, HoardSwordController.ISwordHittable, BarrelExplodable.IExplodable
	{
		public ParticleSystem explosion;
		public bool isActive;
		public bool isRolling;

		public Vector3 direction;

		private Rigidbody rb;

		float rotation;

		void Awake()
		{
			// The components added here tag the barrel for sword hits, give it its own bowling
			// owner id, and let other explosions reach it.
			var swordCollider = gameObject.AddComponent<SwordFightingTest.SwordEnemyCollider>();
			swordCollider.type = SwordFightingTest.SwordEnemyCollider.Type.Barrel;

			var bowlingCollider = gameObject.AddComponent<HoardRagdollCollider>();
			bowlingCollider.ownerId = HoardRagdollCollider.GetUniqueId();

            rb = EvbeDex.Find.ComponentOnGameObject<Rigidbody>(this);

			rotation = 0;

			gameObject.AddComponent<BarrelExplodable>();
		}

		public void ResetPos(Transform t)
		{
			isActive = true;
			isRolling = true;
			// Raised 0.64 above the spawn point.
			transform.position = t.position + new Vector3(0, 0.64f, 0);

			transform.forward = t.forward;
			// Stored separately because Update overwrites the rotation every frame, which would
			// otherwise change the travel direction.
			direction = t.forward;

			gameObject.SetActive(true);
		}

		void Update()
		{
			if(isRolling)
			{
				// Moves 0.01 units and turns 1.5 degrees per frame about the local X axis; the
				// barrel leaves play once its z drops below -5.
				transform.position += direction * 0.01f;

				transform.localRotation = Quaternion.Euler(rotation, 0, 0);				
				rotation -= 1.5f;

				if(transform.position.z < -5)
				{
					Deactivate();
				}
			}
		}

		void Deactivate()
		{
			gameObject.SetActive(false);
			isRolling = false;
			isActive = false;
		}
		
		public bool GetCanGetHitByPlayer()
		{
			// A barrel waiting to explode after a chain blast has stopped rolling, so the sword
			// cannot hit it.
			return isRolling;
		}
		
		public void OnHit(GameObject hitObject, Vector3 hitPos, Vector3 hitDir)
		{
			// isActive makes a second hit or a delayed chain call do nothing.
			if(isActive)
			{
				isRolling = false;
				isActive = false;

				this.gameObject.SetActive(false);
				explosion.transform.position = transform.position;
				explosion.Play();

				BarrelExplodable.OnBarrelExploded(transform.position, -1f);
			}
		}

		public void OnExplode(Vector3 blastForce)
		{
			isRolling = false;

			// The chained explosion comes a quarter second later. OnHit ignores its arguments, so
			// null and zero are passed.
			LeanTween.delayedCall(gameObject, 0.25f, () => {
				OnHit(null, Vector3.zero, Vector3.zero);
			});
		}
	}
}
