/*
 * Keeps the crew's damage multiplier in step with how many registered spell stations are active.
 * Stations register through AddStation. Update counts the active ones each frame and, only when
 * that count changes, pushes the multiplier from settings and the protective-skin flag to every
 * current crew member.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpellCrewDamageMultiplierCoordinator : EvbeDex.SingletonBehavior<SpellCrewDamageMultiplierCoordinator>
{
    private List<SpellPassiveWithCoordinator> stations = new List<SpellPassiveWithCoordinator>();
    private shipview.Crew crew;
    private int lastNumActiveStations;

    public void AddStation(SpellPassiveWithCoordinator newStation, shipview.Crew newCrew)
    {
        stations.Add(newStation);
        // Each registration overwrites the crew reference, so the last station's crew is the one
        // updated.
        crew = newCrew;
    }

    public override void Awake()
    {
        base.Awake();

        lastNumActiveStations = 0;
    }

    void Update()
    {
        int numActiveStations = GetNumActiveStations();
        // Members who join the crew while the count stays the same keep their old values until it
        // next changes.
        if(numActiveStations == lastNumActiveStations)
        {
            // No changes since last frame.
            return;
        }
        float newCrewDamageMultiplier = GetDefenceMultiplier(numActiveStations);
        List<shipview.CrewMember> currentCrew = crew.GetMembers();
        for (int idx = 0; idx < currentCrew.Count; idx++)
        {
            shipview.CrewMember crewMemeber = currentCrew[idx];
            crewMemeber.damageMultiplier = newCrewDamageMultiplier;
            crewMemeber.ChangeProtectiveSkin(numActiveStations > 0);
        }
        
        lastNumActiveStations = numActiveStations;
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

    private float GetDefenceMultiplier(int numActiveStations)
    {
        float[] crewDamageMultipliers = shipview.ShipViewSettings.Instance.spellCrewDamageMultiplier;
        return GetArrayValue(numActiveStations, crewDamageMultipliers);
    }

    /// <summary>
    /// No active stations gives 1; otherwise the count picks array[count - 1], clamped to the last
    /// entry, so with 3 entries, 5 stations reads index 2. The array must hold at least one entry.
    /// </summary>
    private float GetArrayValue(int numActiveStations, float[] array)
    {
        if (numActiveStations == 0)
            return 1f;

        int arrayIndex = numActiveStations - 1; // stations - 1 = index into settings array.
        int clippedArrayIndex = Mathf.Clamp(arrayIndex, 0, array.Length - 1);

        return array[clippedArrayIndex];
    }
}
