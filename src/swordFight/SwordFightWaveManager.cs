/*
 * Schedules sword-fight enemy waves from the SwordFightWave components on the same GameObject. It
 * spawns pooled runners, rolling barrels and throwers, and makes throwers throw pooled bottles or
 * barrels. Init must run first: it builds tracks, object pools and per-wave timed action lists
 * with random counts and times. Each frame the caller runs OnTick to advance the wave clock and
 * pick the next action, then TrySpawnObject and TryThrowObject to act on it. WavesCompleted
 * reports when the waves are used up and no non-stacked hittable is still spawned. Waves run in
 * ascending wave number, and each restarts the clock at zero.
 */
using UnityEngine;
using System.Collections.Generic;
using EvbeDex;

namespace swordFight 
{

	public class SwordFightWaveManager : MonoBehaviour 
	{
		private enum WaveAction
		{
			SpawnRunner, SpawnThrower, SpawnBarrel
		}

		/// <summary>
		/// Per-wave throw settings. Each Vector2 is a min/max range drawn with RandomMinMax or, for
		/// numberOfThrows, RandomIntMinMax.
		/// </summary>
		private class ThrowerConfig
		{
			public float chanceOfBarrel;
			public Vector2 throwInterval, numberOfThrows, pauseBetweenThrowings;

			public ThrowerConfig()
			{
			}
		}

		/// <summary>
		/// One scheduled spawn, timed in seconds since its wave started. executed marks it as used
		/// so GetNextSpawnable never picks it again.
		/// </summary>
		private class ActionTime
		{
			public WaveAction action;
			public float time = 0;
			public bool executed = false;
			public bool debugCheck = false;

			public ActionTime(WaveAction action, float time)
			{
				this.action = action;
				this.time = time;
				this.executed = false;
			}
		}

		/// <summary>
		/// A spawn point whose id is unique across runner and thrower tracks. Spawned throwers
		/// store this id, which is how a track is known to be occupied.
		/// </summary>
		private class Track
		{
			public Transform startPosition;
			public int id;
		}

		private SwordFightSoundManager sound;


		/// <summary>
		/// Maps each wave number to its unsorted actions; GetNextSpawnable scans the list for the
		/// earliest one.
		/// </summary>
		private Dictionary<int, List<ActionTime>> waves;
		private Dictionary<int, ThrowerConfig> throwerConfig;
		/// <summary>
		/// Distinct wave numbers in the order they were found; GetNextWaveNumber searches them for
		/// the next larger one.
		/// </summary>
		private List<int> waveNumbers;
		private List<ActionTime> currentWave;

		/// <summary>
		/// The action waiting for waveTime to reach its time. It is null before the first pick and
		/// after a wave change.
		/// </summary>
		private ActionTime nextSpawnable = null;

		private ThrowerConfig currentThrowerConfig;
		
		[SerializeField, TextArea(3, 20)]
		public string debugInfo;

		[SerializeField]
		private int currentWaveNumber;
		/// <summary>
		/// Throws left in the current burst before a longer pause.
		/// </summary>
		[SerializeField]
		private int throwerNumThrows;
		/// <summary>
		/// Seconds until the next throw attempt, and seconds elapsed in the current wave.
		/// </summary>
		[SerializeField]
		private float
			throwerCountdown,
			waveTime;
		[SerializeField]
		private string throwInfo;

		/// <summary>
		/// Set once GetNextSpawnable runs out of waves; nothing shown here clears it.
		/// </summary>
		private bool endOfWaves = false;
		
		/// <summary>
		/// Every pooled and stacked hittable object, scanned by WavesCompleted and returned by
		/// GetAllHittableObjects.
		/// </summary>
		private List<HittableObject> allHittableObjects;

		private HittableObject[] runners;
		private EnemyThrower[] throwers;
		private HittableObject[] throwerSpawnables;
		private HittableObject[] rollingBarrels;
		private ThrowableObject[] enemyBottles;
		private ThrowableObject[] enemyThrowBarrels;

		private Track[] runnerTracks;
		private Track[] throwerTracks;

		private float tempCounter = 1f;
		private float tempThrowCounter = 1f;

		void Start()
		{
			sound = SingleInstanceBehavior<SwordFightSoundManager>.Instance;
		}

		/// <summary>
		/// Track ids count up from 1, runner tracks first. With 2 runner and 3 thrower spawn
		/// points, runners get ids 1 and 2 and throwers get 3 to 5.
		/// </summary>
		public void Init(EnemyFactory factory, Transform[] runnerSpawnPoints, Transform[] throwerSpawnPoints, Transform[] stackBarrelPlacements)
		{
			int id = 0;
			this.runnerTracks = new Track[runnerSpawnPoints.Length];
			this.throwerTracks = new Track[throwerSpawnPoints.Length];
			for (int i = 0; i < runnerSpawnPoints.Length; i++)
			{
				this.runnerTracks[i] = new Track { startPosition = runnerSpawnPoints[i], id = ++id };
			}

			for (int i = 0; i < throwerSpawnPoints.Length; i++)
			{
				this.throwerTracks[i] = new Track { startPosition = throwerSpawnPoints[i], id = ++id };
			}

			// Each pool is built up front with 3 objects, and spawns reuse these objects instead
			// of creating new ones.
			const int numberOfObjectsInPool = 3;
			this.throwers = new EnemyThrower[numberOfObjectsInPool];
			this.runners = new HittableObject[numberOfObjectsInPool];
			this.throwerSpawnables = new HittableObject[numberOfObjectsInPool];
			this.enemyBottles = new ThrowableObject[numberOfObjectsInPool];
			this.enemyThrowBarrels = new ThrowableObject[numberOfObjectsInPool];

			this.rollingBarrels = new HittableObject[numberOfObjectsInPool];
			this.allHittableObjects = new List<HittableObject>();
			this.throwerConfig = new Dictionary<int, ThrowerConfig>();

			for (int i = 0; i < numberOfObjectsInPool; i++)
			{
				this.throwers[i] = factory.BuildEnemyThrower();
				// The thrower's hittable object is what gets spawned and checked for track use, so
				// it goes into both lists.
				this.throwerSpawnables[i] = this.throwers[i].hittableObject;
				allHittableObjects.Add(this.throwerSpawnables[i]);

				this.runners[i] = factory.BuildEnemyRunner();
				allHittableObjects.Add(this.runners[i]);

				this.enemyBottles[i] = factory.BuildThrowableBottle();
				allHittableObjects.Add(this.enemyBottles[i].hittableObject);

				this.enemyThrowBarrels[i] = factory.BuildThrowableBarrel();
				allHittableObjects.Add(this.enemyThrowBarrels[i].hittableObject);

				this.rollingBarrels[i] = factory.BuildRollingBarrel();
				allHittableObjects.Add(this.rollingBarrels[i]);
			}

			// Exactly four stacked barrels are placed from stackBarrelPlacements[0] to [3], so at
			// least four placements must be given.
			for (int i = 0, l = 4; i < l; i++)
			{
				HittableObject stackableBarrel = factory.BuildStackedBarrel(stackBarrelPlacements[i].position);
				allHittableObjects.Add(stackableBarrel);
			}

			Log("*** Constructing waves");

			SwordFightWave[] allWaves = this.GetComponents<SwordFightWave>();

			this.waves = new Dictionary<int, List<ActionTime>>(allWaves.Length);
			this.waveNumbers = new List<int>();

			for (int waveIndex = 0; waveIndex < allWaves.Length; waveIndex++)
			{
				SwordFightWave wave = allWaves[waveIndex];
				
				// Several components with the same waveNumber merge their actions into one list,
				// while throwerConfig below keeps only the last of them.
				if (!this.waves.ContainsKey(wave.waveNumber))
				{
					this.waves[wave.waveNumber] = new List<ActionTime>();
					this.waveNumbers.Add(wave.waveNumber);
				}

				// Times are relative to wave start. Example: pauseAtStart 2, runnerSpawnPause 1,
				// runnerSpawnInterval (0.5, 1.5) and 3 runners give times 3, 3+a and 3+a+b, where
				// a and b are each drawn between 0.5 and 1.5.
				float time = wave.pauseAtStart;

				float tRunner = time + wave.runnerSpawnPause;
				int numRunnerSpawn = RandomIntMinMax(wave.numRunnersToSpawn);
				for (int i = 0; i < numRunnerSpawn; i++)
				{
					this.waves[wave.waveNumber].Add(new ActionTime(WaveAction.SpawnRunner, tRunner));
					tRunner += RandomMinMax(wave.runnerSpawnInterval);
				}

				float tThrower = time + wave.throwersSpawnPause;
				int numThrowerSpawn = RandomIntMinMax(wave.numThrowersToSpawn);
				for (int i = 0; i < numThrowerSpawn; i++)
				{
					this.waves[wave.waveNumber].Add(new ActionTime(WaveAction.SpawnThrower, tThrower));
					tThrower += RandomMinMax(wave.throwersSpawnInterval);
				}

				float tBarrel = time + wave.barrelsSpawnPause;
				int numBarrels = RandomIntMinMax(wave.numBarrelsToSpawn);
				for (int i = 0; i < numBarrels; i++)
				{
					this.waves[wave.waveNumber].Add(new ActionTime(WaveAction.SpawnBarrel, tBarrel));
					tBarrel += RandomMinMax(wave.barrelsSpawnInterval);
				}

				throwerConfig[wave.waveNumber] = new ThrowerConfig
				{
					chanceOfBarrel = wave.chanceOfBarrelOverBottle,
					numberOfThrows = wave.numberToThrow,
					throwInterval = wave.throwInterval,
					pauseBetweenThrowings = wave.pauseBetweenThrowings
				};
			}
		}

		private float RandomMinMax(Vector2 vec)
		{
			return Random.Range(vec.x, vec.y);
		}

		/// <summary>
		/// Both bounds are rounded, and the integer Random.Range excludes max: (1, 3) yields 1 or
		/// 2, and (2, 2) yields 2.
		/// </summary>
		private int RandomIntMinMax(Vector2 vec)
		{
			int min = Mathf.RoundToInt(vec.x);
			int max = Mathf.RoundToInt(vec.y);
			return Random.Range(min, max);
		}
		
		public List<HittableObject> GetAllHittableObjects()
		{
			return this.allHittableObjects;
		}

		/// <summary>
		/// Call once per frame before TrySpawnObject, which reads nextSpawnable. waveTime advances
		/// only while an action is pending, and stops once endOfWaves is set.
		/// </summary>
		public void OnTick()
		{
			if (throwerCountdown > 0f)
			{
				throwerCountdown -= Time.deltaTime;
			}

			// A new action is picked only after the previous one ran, so at most one spawn happens
			// per tick even when several are due.
			if (nextSpawnable == null || nextSpawnable.executed)
			{
				this.nextSpawnable = GetNextSpawnable();
				if (nextSpawnable == null)
				{
					this.endOfWaves = true;
					return;
				}
			}

			this.waveTime += Time.deltaTime;
		}

		/// <summary>
		/// Stacked barrels are ignored, so the fight can end with them still standing. Any other
		/// spawned hittable blocks completion.
		/// </summary>
		public bool WavesCompleted()
		{
			for (int i = 0; i < this.allHittableObjects.Count; i++)
			{
				if (this.allHittableObjects[i].isSpawned && 
					this.allHittableObjects[i].type != HittableObject.HittableType.StackedBarrel)
				{
					return false;
				}
			}

			return this.endOfWaves;
		}

		public bool TrySpawnObject(out HittableObject objectThatWasSpawned)
		{
			if (this.endOfWaves)
			{
				objectThatWasSpawned = null;
				return false;
			}

			// The action is marked executed before spawning, so one whose pool has no free object
			// is dropped, not retried.
			if (this.waveTime >= this.nextSpawnable.time)
			{
				this.nextSpawnable.executed = true;

				switch (this.nextSpawnable.action)
				{
					case WaveAction.SpawnRunner:
						Track trackForRunner = this.runnerTracks[Random.Range(0, this.runnerTracks.Length)];
						objectThatWasSpawned = this.TrySpawnHittableObject(this.runners, trackForRunner, sound.OnRunnerSpawned);
						return objectThatWasSpawned != null;

					case WaveAction.SpawnBarrel:
						// Rolling barrels share the runner tracks.
						Track trackForBarrel = this.runnerTracks[Random.Range(0, this.runnerTracks.Length)];
						objectThatWasSpawned = this.TrySpawnHittableObject(this.rollingBarrels, trackForBarrel, sound.OnRollingBarrelSpawned);
						return objectThatWasSpawned != null;

					case WaveAction.SpawnThrower:
						objectThatWasSpawned = this.TrySpawnEnemyThrowerOnUnnasignedTrack(sound.OnThrowerSpawned);
						return objectThatWasSpawned != null;
				}
			}

			objectThatWasSpawned = null;
			return false;
		}

		/// <summary>
		/// Returns false until GetNextSpawnable has loaded a wave's thrower config.
		/// </summary>
		public bool TryThrowObject(out ThrowableObject objectThatWasThrown, out EnemyThrower whoWasItThatFrigginThrewIt)
		{
			ThrowableObject[] unnasignedPool = null;
			if (this.currentThrowerConfig == null)
			{
				objectThatWasThrown = null;
				whoWasItThatFrigginThrewIt = null;
				return false;
			}

			if (this.throwerCountdown <= 0)
			{
				// Example with a drawn count of 2: the first throw leaves 1 and waits
				// throwInterval. The second leaves 0, waits pauseBetweenThrowings and draws a new
				// count. The countdown resets even when no throw happens below, so that attempt is
				// lost.
				this.throwerNumThrows -= 1;
				this.throwerCountdown = this.throwerNumThrows <= 0 ?
					this.RandomMinMax(this.currentThrowerConfig.pauseBetweenThrowings) : 
					this.RandomMinMax(this.currentThrowerConfig.throwInterval);
				if (this.throwerNumThrows <= 0)
				{
					this.throwerNumThrows = this.RandomIntMinMax(this.currentThrowerConfig.numberOfThrows);
				}

				// Shuffling makes the chosen thrower random. Only the first thrower that CanThrow
				// is used, and if its chosen pool has no free object the method returns false
				// without trying the other pool.
				Collections.Shuffle(this.throwers);
				for (int i = 0; i < this.throwers.Length; i++)
				{
					if (this.throwers[i].CanThrow())
					{
						// Random.value lies in 0 to 1, so a chanceOfBarrel of 0.25 picks a barrel
						// about a quarter of the time.
						unnasignedPool = Random.value < this.currentThrowerConfig.chanceOfBarrel ? this.enemyThrowBarrels : this.enemyBottles;
						for (int j = 0; j < unnasignedPool.Length; j++)
						{
							if (unnasignedPool[j].CanThrow())
							{
								objectThatWasThrown = unnasignedPool[j];
								whoWasItThatFrigginThrewIt = this.throwers[i];
								whoWasItThatFrigginThrewIt.Throw(objectThatWasThrown);
								this.throwInfo = "Throwing! next: " + throwerCountdown;
								return true;
							}
						}
						this.throwInfo = "No throwObject available";
						objectThatWasThrown = null;
						whoWasItThatFrigginThrewIt = null;
						return false;
					}
					else
					{
						this.throwInfo = "No thrower available";
					}
				}
			}

			objectThatWasThrown = null;
			whoWasItThatFrigginThrewIt = null;
			return false;
		}

		/// <summary>
		/// Returns the unexecuted action with the smallest time not below the previous action's
		/// time, moving on to the next wave when the current one has none left. Returns null when
		/// no wave is left.
		/// </summary>
		private ActionTime GetNextSpawnable()
		{
			// currentWaveNumber starts at its serialized value, so that wave is used if it exists;
			// otherwise the lowest larger wave number is used.
			if (!this.waves.ContainsKey(this.currentWaveNumber))
			{
				this.NextWave();
			}
			else if (this.currentThrowerConfig == null)
			{
				this.LoadThrowerConfig();
			}

			// int.MaxValue is the value GetNextWaveNumber returns when no further wave exists.
			if (this.currentWaveNumber == int.MaxValue)
			{
				return null;
			}
			
			List<ActionTime> waveActions = this.waves[this.currentWaveNumber];
			ActionTime nextAction = null;

			// Equal times pass the >= test, so actions scheduled at the same moment are taken one
			// after another.
			float prevActionTime = (this.nextSpawnable == null) ? 0f : this.nextSpawnable.time;

			float candidateActionTimeValue = float.MaxValue;
			for (int i = 0; i < waveActions.Count; i++)
			{
				float actionTime = waveActions[i].time;
				if (!waveActions[i].executed && actionTime >= prevActionTime)
				{
					if (actionTime < candidateActionTimeValue)
					{
						nextAction = waveActions[i];
						candidateActionTimeValue = waveActions[i].time;
					}
				}
			}

			if (nextAction == null)
			{
				// The recursion ends because each NextWave moves to a strictly larger wave number
				// or to int.MaxValue.
				this.NextWave();
				return this.GetNextSpawnable();
			}

			return nextAction;
		}

		private void NextWave()
		{
			this.currentWaveNumber = this.GetNextWaveNumber();
			if (this.currentWaveNumber == int.MaxValue)
			{
				return;
			}

			// Resetting the clock and nextSpawnable makes the new wave's times count from zero.
			this.waveTime = 0;
			this.LoadThrowerConfig();

			nextSpawnable = null;
		}

		private void LoadThrowerConfig()
		{
			// Each wave's first throw waits a full pause.
			this.currentThrowerConfig = this.throwerConfig[this.currentWaveNumber];

			this.throwerCountdown = this.RandomMinMax(this.currentThrowerConfig.pauseBetweenThrowings);
			this.throwerNumThrows = RandomIntMinMax(this.currentThrowerConfig.numberOfThrows);
		}
		
		/// <summary>
		/// Finds the smallest wave number greater than the current one, or int.MaxValue when there
		/// is none. Wave numbers below the starting value are never reached.
		/// </summary>
		private int GetNextWaveNumber()
		{
			int nextWave = int.MaxValue;
			
			for (int i = 0; i < this.waveNumbers.Count; i++)
			{
				if (this.waveNumbers[i] > currentWaveNumber && this.waveNumbers[i] < nextWave)
				{
					nextWave = this.waveNumbers[i];
				}
			}

			if (nextWave != int.MaxValue)
			{
				Log("Start wave number: " + nextWave);
			}

			return nextWave;
		}

		/// <summary>
		/// Picks a random free thrower, then a random thrower track that no spawned thrower holds,
		/// judged by matching track ids. Returns null when either is missing.
		/// </summary>
		private HittableObject TrySpawnEnemyThrowerOnUnnasignedTrack(System.Action<Transform> soundCallback)
		{
			Collections.Shuffle(this.throwers);

			HittableObject objectToSpawn = null;

			for (int i = 0; i < this.throwers.Length; i ++)
			{
				if (this.throwers[i].hittableObject.canSpawn)
				{
					objectToSpawn = this.throwers[i].hittableObject;
					break;
				}
			}

			if (objectToSpawn == null)
			{
				return null;
			}

			Collections.Shuffle(this.throwerTracks);
			for (int i = 0; i < this.throwerTracks.Length; i++)
			{
				int trackId = this.throwerTracks[i].id;
				bool track_in_use = false;
				for (int j = 0; j < this.throwerSpawnables.Length; j++)
				{
					HittableObject hittablePresent = this.throwerSpawnables[j];
					if (hittablePresent.isSpawned && hittablePresent.track == trackId)
					{
						track_in_use = true;
						break;
					}
				}

				if (!track_in_use)
				{
					// The track id is stored on the thrower so the occupancy check above can match
					// it in later calls.
					objectToSpawn.track = trackId;
					objectToSpawn.Spawn(this.throwerTracks[i].startPosition.position, this.throwerTracks[i].startPosition.forward);
					soundCallback?.Invoke(objectToSpawn.transform);
					return objectToSpawn;
				}
			}

			return null;
		}

		/// <summary>
		/// Spawns a random free object from the pool at the track start, facing the track's forward
		/// direction. Unlike throwers, the object's track id is not set.
		/// </summary>
		private HittableObject TrySpawnHittableObject(HittableObject[] pool, Track track, System.Action<Transform> soundCallback)
		{
			Collections.Shuffle(pool);
			for (int i = 0; i < pool.Length; i++)
			{
				if (pool[i].canSpawn)
				{
					var trans = track.startPosition;
					pool[i].Spawn(trans.position, trans.forward);
					soundCallback?.Invoke(pool[i].transform);
					return pool[i];
				}
			}

			return null;
		}
		
		private void Log(string s)
		{
		}
	}
}
