/*
 * Shows a shield around the player ship while any registered shield station is active. The shield
 * ends when its time runs out or when it takes more hits than allowed. The object is made once, on
 * the first AddStation, and starts hidden. Update is not limited to battle. A count change shows
 * the shield if the previous count was zero and resets time and hits to full. An unchanged count
 * counts time down and, at zero, deactivates any active stations. HasShieldAlready and HitShield
 * expose this state.
 */
using UnityEngine;
using System.Collections.Generic;
using shipview;

public class SpellPlayerShipShieldCoordinator : EvbeDex.SingletonBehavior<SpellPlayerShipShieldCoordinator>
{
    protected List<SpellPlayerShipShield> stations = new List<SpellPlayerShipShield>();
    protected Ship ship;
    protected int lastNumActiveStations;

    private GameObject shield;
    private Transform shieldTransform;
    private float timeLeft;
    private int hits;

    public void AddStation(SpellPlayerShipShield newStation, Ship newShip)
    {
        this.ship = newShip;
        this.stations.Add(newStation);

        if(this.shield == null)
        {
            this.shield = GameObject.Instantiate(ShipViewPrefabs.Instance.playerShipShield, this.ship.transform.position, Quaternion.identity);
            var transforms = this.shield.GetComponentsInChildren<Transform>();
            // The last Transform among the shield's children is taken as the shield transform. It
            // positions the disappear effect and is returned by GetShieldTransform.
            this.shieldTransform = transforms[transforms.Length - 1];
            this.shield.SetActive(false);
            this.hits = 0;
            this.timeLeft = 0;
        }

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

        if (numActiveStations == lastNumActiveStations)
        {
            if (timeLeft > 0)
            {
                timeLeft -= Time.deltaTime;
            }
            else
            {
                timeLeft = 0f;

                if (numActiveStations > 0)
                {
                    this.DeactivateAllStations();
                }
            }

            return;
        }
        else
        {
            if(this.lastNumActiveStations == 0)
            {
                this.shield.SetActive(true);
            }

            // Unlike the other coordinators, any count change resets time and hits to their full
            // values instead of adding to elapsed time.
            this.timeLeft = this.GetTimeAlive(numActiveStations);
            this.hits = this.GetAmountOfHits(numActiveStations);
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

    private void DeactivateAllStations()
    {
        this.shield.SetActive(false);
        // The disappear effect is spawned at the shield transform and given a TimeToLive of 3 so
        // it removes itself.
        var effect = GameObject.Instantiate(ShipViewPrefabs.Instance.playerShipShieldDisappearEffect, this.shieldTransform.position, Quaternion.identity);
        var effectEnd = effect.AddComponent<TimeToLive>();
        effectEnd.timeToLive = 3f;

        for (var i = 0; i < stations.Count; i++)
        {
            var station = stations[i];

            if (station.IsSpellActive() == true)
            {
                station.DeactivateSpell();
            }
        }

        return;
    }

    private float GetTimeAlive(int numActiveStations)
    {
        return ShipViewSettings.Instance.spellPlayerShipShieldTimeAlive;
    }

    private int GetAmountOfHits(int numActiveStations)
    {
        return ShipViewSettings.Instance.spellPlayerShipShieldAmountOfHits;
    }

    public bool HasShieldAlready()
    {
        return this.lastNumActiveStations > 0 ? true : false;
    }

    /// <summary>
    /// With 3 allowed hits, the first three calls leave 2, 1 and 0 and return true. The fourth
    /// drops to -1, takes the shield down and returns false.
    /// </summary>
    public bool HitShield()
    {
        this.hits --;

        if(this.hits < 0)
        {
            this.DeactivateAllStations();
            return false;
        }

        return true;
    }

    public Transform GetShieldTransform()
    {
        return this.shieldTransform;
    }
}
