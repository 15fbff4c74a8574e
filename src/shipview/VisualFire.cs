/*
 * Simulates and shows fire in one room. Severity runs from 0 to 1; it rises when nobody has worked
 * the fire for half a second and falls while crew or the extinguish spell work it. Each burning
 * frame damages the crew in the room and the room itself, damages the player ship at near-full
 * severity, and can spread the fire to neighbouring rooms in the same row. Awake builds three
 * flame objects and deactivates the object until StartFire; ship, roomIndex and crew must be set
 * before Update runs.
 */
using UnityEngine;

namespace shipview
{
	public class VisualFire : MonoBehaviour
	{

		public Ship ship;
		public int roomIndex;

		public Crew crew;

		const int NUM_FIRES = 3;

		const float MIN_SCALE = 0.05f, MAX_SCALE = 1f;

		Transform[] fires;

		bool isActive = false;
		public float severity = 0;
		float lastWorkedTime;
		float fireSpreadCounter;
		float fireDamageToRoomCounter;
		void Awake()
		{
			fires = new Transform[NUM_FIRES];

			// Each fire starts its ship damage timer at a random point, so fires do not all damage
			// the ship on the same frame.
			fireDamageToRoomCounter = Random.Range(0f, ShipViewSettings.Instance.FireDamageToShipTimeSeconds);

			Vector3[] offsets = new Vector3[NUM_FIRES] {
				new Vector3(0f, 0f, -0.4f),
				new Vector3(-1.2f, 0f, -0.4f),
				new Vector3(1.2f, 0f, -0.4f)
			};

			for (int i = 0; i < NUM_FIRES; i++)
			{
				fires[i] = Instantiate(ShipViewPrefabs.Instance.fire, transform).transform;
				fires[i].localPosition = offsets[i];
				fires[i].localScale = Vector3.one;

				fires[i].name = "Fire" + i;
			}

			isActive = false;
			gameObject.SetActive(false);
		}

		public bool IsBurning
		{
			get
			{
				return isActive;
			}
		}

		public void StartFire(float startAt = 0f)
		{

			if (!isActive)
			{
				isActive = true;
				gameObject.SetActive(true);

				// A new fire starts at startAt, clamped to 0..1. A fire that is already burning
				// adds startAt to its severity instead.
				severity = Mathf.Clamp01(startAt);

				fireSpreadCounter = 0;

			} else
			{

				severity = Mathf.Clamp01(severity + startAt);

			}
		}

		public void StopFire()
		{

			if (isActive)
			{

				isActive = false;
				gameObject.SetActive(false);

				fireSpreadCounter = 0;
			}
		}

		public void Work(CrewMember member)
		{
			severity = Mathf.Max(0f, severity - ShipViewSettings.Instance.putOutFireSpeed * member.skillFire * Time.deltaTime);
			// Update treats the fire as being worked on for 0.5 seconds after this timestamp.
			lastWorkedTime = Time.time;
		}

		public void Work(SpellExtinguishFireCoordinator spellCoordinator)
		{
			severity = Mathf.Max(0f, severity - spellCoordinator.GetIntensityDecreasePerSecond() * Time.deltaTime);
			lastWorkedTime = Time.time;
		}

		void UpdateFireVisuals()
		{

			for (int i = 0; i < NUM_FIRES; i++)
			{

				// Flame i covers the severity band from i/3 to (i+1)/3. At severity 0.5, flame 0
				// is at full scale, flame 1 has scaleT 0.5 and scale 0.05 + 0.5 * 0.95 = 0.525,
				// and flame 2 is hidden.
				float t = i / (float)NUM_FIRES;
				float t2 = (i + 1) / (float)NUM_FIRES;
				var fire = fires[i];

				fire.gameObject.SetActive(severity > t);

				if (severity > t)
				{

					float scaleT = 0f;
					if (severity <= t2)
					{
						scaleT = (severity - t) / (1f / NUM_FIRES);
					}
					else if(severity >= t2)
					{
						scaleT = 1f;
					}

					float yScale = 0f;

					float scale = scaleT * (MAX_SCALE - MIN_SCALE) + MIN_SCALE;
					fire.localScale = new Vector3(scale, scale + yScale, scale);
				}
			}
		}

		//Spreads the fire to a room
		void StartFireInRoomIfNotAlreadyBurning(int roomIndex)
		{
			// The index is clamped into the room array. A fire started this way begins at 0.1
			// severity.
			int index = Mathf.Clamp(roomIndex, 0, (ship.rooms.Length - 1));
			Ship.Room room = ship.rooms[index];

			//If its on this room ignore and if is already burning ignore
			if (index != this.roomIndex && !room.visualRoom.fire.IsBurning)
			{
				room.visualRoom.fire.StartFire(0.1f);
				
				// Only show it in 50% of cases, so that it doesnt appear wit every newly burning room
				if (Random.Range (0, 100) < 50) {
					EvbeDex.SingleInstanceBehavior<ShipViewSounds>.Instance.OnFireStarted(room.visualRoom.transform);
				}

				EvbeDex.SingleInstanceBehavior<ShipViewTracking>.Instance.OnFireSpread();
			}
		}

		public void Update()
		{
			//If its not on fire deactivate
			if (!isActive)
			{

				gameObject.SetActive(false);

			}
			else
			{

				bool isBeingWorkedOn = Time.time < lastWorkedTime + 0.5f;  //Has it been worked on in the last .5 secs

				if (!isBeingWorkedOn)
				{
					// An unattended fire grows by 0.05 per second, so going from 0.1 to full takes
					// about 18 seconds.
					severity = Mathf.Min(1f, severity + 0.05f * Time.deltaTime);
				}

				float dmgPerFrame = ShipViewSettings.Instance.dudeFireDamage * severity * Time.deltaTime;

				var members = crew.GetMembersCurrentlyInRoom(roomIndex);

				for (int i = 0, count = members.Count; i < count; i++)
				{
					members[i].ApplyDamage(dmgPerFrame);
				}

				//Give the ship damage over time
				if (severity >= 0.99f && ShipViewGameLogic.PlayerHealth > ShipViewSettings.Instance.FireDamageToShipOnlyIfShipHPIsAbove)
				{
					fireDamageToRoomCounter += Time.deltaTime;
					if (fireDamageToRoomCounter > ShipViewSettings.Instance.FireDamageToShipTimeSeconds)
					{
						fireDamageToRoomCounter = 0;
						float dmg = ShipViewSettings.Instance.FireDamageToShipOverTime;
						ShipViewGameLogic.PlayerHealth -= dmg;
						ShipViewGameLogic.PlayerHealthRegenerationCeiling -= dmg;
					}
				}

				//Damaged room and spread fire
			    if (ship.rooms[roomIndex].health > 0)
			    {
			        ship.ApplyDamageToRoom(roomIndex, ShipViewSettings.Instance.roomFireDamage * severity * Time.deltaTime);
			    }
			    
			    // When HasPlayedTutorial returns false, this flag is true, and the fire spreads on
			    // every frame to both neighbours without the timer, chance or same-row checks.
			    bool isTutorialComplete = !GameData.session.HasPlayedTutorial();
                // Normally spreading begins only after the room's health has reached 0. The left
                // and right neighbours are then each rolled separately every fireSpreadtime
                // seconds.
                if (ship.rooms[roomIndex].health <= 0 || isTutorialComplete)
				{

					fireSpreadCounter += Time.deltaTime;

					if (fireSpreadCounter >= ShipViewSettings.Instance.fireSpreadtime || isTutorialComplete)
					{
						fireSpreadCounter = 0;

						if (Random.Range(0, 100) < ShipViewSettings.Instance.FireSpreadChange0To100 || isTutorialComplete)
						{
							//Left
							if ((roomIndex - 1 >= 0) )
							{
								if (ship.rooms[roomIndex].location.row == ship.rooms[roomIndex - 1].location.row || isTutorialComplete)
								{
									StartFireInRoomIfNotAlreadyBurning(roomIndex - 1);
								}
							}
						}

						if (Random.Range(0, 100) < ShipViewSettings.Instance.FireSpreadChange0To100 || isTutorialComplete)
						{
							//Right
							if (roomIndex + 1 < ship.rooms.Length)
							{
								if ( ship.rooms[roomIndex].location.row == ship.rooms[roomIndex + 1].location.row || isTutorialComplete)
								{
									StartFireInRoomIfNotAlreadyBurning(roomIndex + 1);
								}
							}
						}
					}

					// Inside this branch, severity below 0.1 is snapped to 0, which puts the fire
					// out below.
					if (severity < 0.1f)
					{
						severity = 0f;
					}

					if(!ship.rooms[roomIndex].isDestroyed)
					{
						// Inside this branch, a room that is not marked destroyed has its health
						// set back to 1.
						ship.rooms[roomIndex].health = 1;
					}
				}

				if (severity <= 0)
				{
					StopFire();
					EvbeDex.SingleInstanceBehavior<ShipViewSounds>.Instance.OnFireExtinguished(transform);
				}
				else
				{
					UpdateFireVisuals();
				}
			}
		}
	}
}
