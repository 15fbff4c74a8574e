/*
 * Heals the living crew at intervals while registered spell stations are active. Update counts the
 * active stations and accumulates frame time. When the timer reaches the interval for that count,
 * each non-undead member gets the matching heal amount from settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpellCrewHealthRegenerateCoordinator : EvbeDex.SingletonBehavior<SpellCrewHealthRegenerateCoordinator> 
{
    private List<SpellPassiveWithCoordinator> stations = new List<SpellPassiveWithCoordinator>();
    private shipview.Crew crew;
    private float timer;

    public void AddStation(SpellPassiveWithCoordinator newStation, shipview.Crew newCrew)
    {
        stations.Add(newStation);
        crew = newCrew;
    }

    public override void Awake()
    {
        base.Awake();

        timer = 0;
    }

    void Update()
    {
        int numActiveStations = GetNumActiveStations();
        // With no active stations the timer is neither advanced nor reset, so partial progress
        // carries over to the next time a station is active.
        if(numActiveStations == 0)
        {
            // Coordinator does nothing.
            return;
        }
        timer += Time.deltaTime;
        float regenerateInterval = GetInterval(numActiveStations);
        if(timer >= regenerateInterval)
        {
            GiveHealth(numActiveStations);
            // Subtracting instead of zeroing keeps the overshoot: with a 2 s interval, a timer of
            // 2.1 heals once and keeps 0.1. At most one heal happens per frame.
            timer -= regenerateInterval;
        }
    }

    private void GiveHealth(int numActiveStations)
    {
        float healthAmout = GetHealthAmount(numActiveStations);
        List<shipview.CrewMember> currentCrew = crew.GetMembers();
        for (int idx = 0; idx < currentCrew.Count; idx++)
        {
            if (currentCrew[idx].isUndead == true)
                continue;
            currentCrew[idx].AddHealth(healthAmout);
        }
    }


    private int GetNumActiveStations()
    {
        int numActiveStations = 0;
        for (int station = 0; station < stations.Count; station++)
        {
            if(stations[station].IsSpellActive())
            {
                numActiveStations++;
            }
        }
        return numActiveStations;
    }

    private float GetInterval(int numActiveStations)
    {
        float[] intervals = shipview.ShipViewSettings.Instance.spellCrewHealthRegenerateInterval;
        return GetArrayValue(numActiveStations, intervals);
    }

    private float GetHealthAmount(int numActiveStations)
    {
        float[] regenAmounts = shipview.ShipViewSettings.Instance.spellCrewHealthRegenerateAmount;
        return GetArrayValue(numActiveStations, regenAmounts);
    }

    /// <summary>
    /// No zero case is needed, since Update returns before this for zero stations; count n reads
    /// index n - 1, clamped to the last entry.
    /// </summary>
    private float GetArrayValue(int numActiveStations, float[] array)
    {
        int arrayIndex = numActiveStations - 1; // stations - 1 = index into settings array.
        int clippedArrayIndex = Mathf.Clamp(arrayIndex, 0, array.Length - 1);

        return array[clippedArrayIndex];
    }
}
