/*
 * Sets the movement speed of every crew member from the number of active passive stations
 * registered here. Stations and the crew register through AddStation. Each frame, Update counts
 * the active stations. Only when that count differs from the previous frame's does it look up a
 * multiplier in the settings array, then write it and the fastBySpell flag to every member.
 */
using UnityEngine;
using shipview;
using System.Collections.Generic;

public class SpellCrewMovementSpeedCoordinator : EvbeDex.SingletonBehavior<SpellCrewMovementSpeedCoordinator>
{
    protected List<SpellPassiveWithCoordinator> stations = new List<SpellPassiveWithCoordinator>();
    protected Crew crew;
    protected int lastNumActiveStations;
  
    public void AddStation(SpellPassiveWithCoordinator newStation, Crew newCrew)
    {
        this.stations.Add(newStation);
        // The crew is overwritten on each registration, so Update works on the crew passed with
        // the last added station.
        this.crew = newCrew;
        return;
    }

    public override void Awake()
    {
        base.Awake();
        this.lastNumActiveStations = 0;

        return;
    }

    private void Update()
    {
        var numActiveStations = this.GetNumActiveStations();

        // Members are written only when the count changes, so a multiplier set on a member
        // elsewhere stays until the count next changes.
        if (numActiveStations == lastNumActiveStations)
        {
            return;
        }

        var moveSpeedMultiplier = this.GetMoveSpeedMultiplier(numActiveStations);
        var members = crew.GetMembers();

        for (var i = 0; i < members.Count; i++)
        {
            var member = members[i];

            member.moveSpeedMultiplier= moveSpeedMultiplier;

            if(numActiveStations > 0)
            {
                member.fastBySpell = true;
            }

            else
            {
                member.fastBySpell = false;
            }
        }

        this.lastNumActiveStations = numActiveStations;

        return;
    }


    private int GetNumActiveStations()
    {
        var numStations = 0;
        var stations = this.stations;

        for (var i = 0; i < stations.Count; i++)
        {
            var station = stations[i];

            if (station.IsSpellActive() == true)
            {
                numStations++;
            }
        }

        return numStations;
    }

    private float GetMoveSpeedMultiplier(int numActiveStations)
    {
        var values = ShipViewSettings.Instance.spellCrewMovementSpeed;

        return this.GetArrayValue(numActiveStations, values);
    }


    /// <summary>
    /// Zero active stations always gives 1, whatever the array holds. Otherwise the index is the
    /// count minus one, clamped to the array. With a 3-entry array, 1 station reads index 0 and 5
    /// stations read index 2.
    /// </summary>
    private float GetArrayValue(int numActiveStations, float[] array)
    {
        if(numActiveStations == 0)
        {
            return 1f;//default value
        }

        var index = numActiveStations -1 ; //if 1 station is active, get the 0th index

        var validIndex = Mathf.Clamp(index, 0, array.Length - 1);

        return array[validIndex];
    }
}
