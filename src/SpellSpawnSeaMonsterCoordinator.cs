/*
 * Runs one shared sea monster for all registered spell stations during battle. Stations register
 * through AddStation, which also records the ship and the settings. Update compares how many
 * stations have an active spell with the previous frame's count. A rise from zero spawns the
 * monster, and any change restarts its stay deadline. Once the monster reports it is done, every
 * station's spell is switched off. OnBaitShot can lengthen the stay or trigger frenzy while the
 * monster is present.
 */
using System.Collections.Generic;
using UnityEngine;
using EvbeDex;
using shipview;

public class SpellSpawnSeaMonsterCoordinator : EvbeDex.SingletonBehavior<SpellSpawnSeaMonsterCoordinator>
{
	
	
	private Ship ship;

	private List<SpellSpawnSeaMonster> stations = new List<SpellSpawnSeaMonster>();

	/// <summary>
	/// Active-station count from the previous battle frame. Only a change in it spawns the monster
	/// or resets maxTimeAlive.
	/// </summary>
	private int lastNumActiveStations;
	private float currentTimeAlive;
	private float maxTimeAlive;

	private GameObject krakenObject;
	private SeaMonster seaMonster;

	private ShipViewSettings settings;

	public bool hasBuff;
	
	public void AddStation(SpellSpawnSeaMonster newStation, Ship newShip)
	{
		stations.Add(newStation);
		ship = newShip;
		settings = ShipViewSettings.Instance;
	}
	
	public override void Awake() 
	{
		base.Awake();
		lastNumActiveStations = 0;
	}

	private void Update()
	{
		if (ShipViewMode.IsInBattle()) {

			int numActiveStations = GetNumActiveStations();
			if (numActiveStations == lastNumActiveStations) {
				// A non-zero count equal to the last one means the count rose from zero earlier,
				// so SpawnKraken has already run and seaMonster is set here.
				if (numActiveStations != 0 && seaMonster.IsDone()) {
					DeactivateAllStations();
					return;
				}
				
				return;
			} else {
				if (lastNumActiveStations == 0) {
					SpawnKraken();
				}
				// Every change in the count, up or down, moves the deadline to the base duration
				// past currentTimeAlive. For example, 0 + 20 gives 20 with a 20-second setting.
				maxTimeAlive = currentTimeAlive + GetBaseTimeAlive();
			}
			
			lastNumActiveStations = numActiveStations;
		}

	}

	private void SpawnKraken() {		
		if (krakenObject == null) {
			krakenObject = Instantiate(ShipViewPrefabs.Instance.seaMonster, ship.transform);
			// Places the monster 5.5 units below the ship and halfway in z between the ship's
			// local z and the minimum enemy distance. For example, 0 and 10 give 5.
			krakenObject.transform.localPosition = new Vector3(0, -5.5f, (settings.enemyShipDistanceMin + ship.transform.localPosition.z) / 2);
			seaMonster =  EvbeDex.Find.ComponentInChildren<SeaMonster>(this, krakenObject);
			seaMonster.Init(this);
		}

		krakenObject.SetActive(true);

		// This is counted on every spawn, including when the existing object is only reactivated.
		GameData.session.ShipUnlockData.numKrakenSummoned[GameData.session.PlayerShipId]++;
	}

	private void DespawnKraken() {
		seaMonster.Reset();

		krakenObject.SetActive(false);
	}
	
	private int GetNumActiveStations()
	{
		int numActiveStations = 0;
		for (int i = 0; i < stations.Count; i++) {
			if (stations[i].IsSpellActive()) {
				numActiveStations++;
			}
		}
		return numActiveStations;
	}

	private void DeactivateAllStations()
	{
		// Despawning and zeroing both timers happens before the stations are switched off. The
		// next Update then sees the count drop and records zero as the last count.
		DespawnKraken();
		currentTimeAlive = 0;
		maxTimeAlive = 0;
		for (int i = 0; i < stations.Count; i++) {
			if (stations[i].IsSpellActive()) {
				stations[i].DeactivateSpell();
			}
		}

		
	}

	private float GetBaseTimeAlive() {
		return settings.spellSeaMonsterDuration;
	}
	
	public float GetTimeToLive()
	{
		return maxTimeAlive;
	}


	public void OnBaitShot() {
		// Bait only has an effect while some station is active, the monster exists and it still
		// accepts bait.
		if (lastNumActiveStations > 0 
			&& seaMonster != null 
			&& seaMonster.CanTakeMoreBait()) {
			
			// The two rolls are independent, so one shot can both prolong the stay and start
			// frenzy. A chance of 0.25 succeeds when the roll falls below 0.25.
			if (Random.Range(0f, 1f) < settings.baitChanceToProlongSeaMonsterStay) {
				maxTimeAlive += settings.baitSeaMonsterExtraStaySeconds;
				seaMonster.ResetHitCount();
			}
			if (!seaMonster.IsInFrenzyMode() && Random.Range(0f, 1f) < settings.baitChanceToPutSeaMonsterInFrenzyMode) {
				seaMonster.EnterFrenzyMode();
			}
		}
	}
}
