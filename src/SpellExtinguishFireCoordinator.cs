/*
 * Runs a rain effect over the player ship that works on burning fire stations while any registered
 * extinguish station is active. Update runs only in battle and uses count-change timing. A rise
 * from zero shows the rain, and a count change sets the end one duration past the current elapsed
 * time. Each later frame with an unchanged nonzero count advances the timer and calls
 * ExtinguishFires, until the end deactivates everything. ExtinguishFires hands this coordinator to
 * each burning station's Work. GetIntensityDecreasePerSecond gives a rate chosen by the recorded
 * station count.
 */
using UnityEngine;
using System.Collections.Generic;
using shipview;

public class SpellExtinguishFireCoordinator : EvbeDex.SingletonBehavior<SpellExtinguishFireCoordinator>
{
    protected List<SpellExtinguishFire> stations = new List<SpellExtinguishFire>();
    protected int lastNumActiveStations;

    private GameObject rainObject;
    private float currentTimeAlive;
    private float maxTimeAlive;
    private Ship ship;
    private Transform shipTransform;
    private List<FireStation> fireStations;
    private float[] fireIntensityDecresePerSecond;

    public void AddStation(SpellExtinguishFire newStation, Ship newShip)
    {
        this.stations.Add(newStation);
        // Ship, player ship transform and rate array are overwritten on each registration, so the
        // values from the last call are the ones used.
        this.ship = newShip;
        this.shipTransform = ShipViewGameObjects.Instance.PlayerShip.transform;
        this.fireIntensityDecresePerSecond = ShipViewSettings.Instance.spellRainSaverFireIntensityDecreasePerSecond;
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
        if (ShipViewMode.IsInBattle() == false)
        {
            return;
        }

        var numActiveStations = this.GetNumActiveStations();

        if (numActiveStations == lastNumActiveStations)
        {
            if (numActiveStations == 0)
            {
                return;
            }
            else
            {
                if(currentTimeAlive < maxTimeAlive)
                {
                    currentTimeAlive += Time.deltaTime;

                    this.ExtinguishFires();
                }
                else
                {
                    this.DeactivateAllStations();
                }

                return;
            }
        }

        if (lastNumActiveStations == 0)
        {
            this.GetRainEffect().SetActive(true);
        }

        maxTimeAlive = currentTimeAlive + this.GetTimeAlive(numActiveStations);

        this.lastNumActiveStations = numActiveStations;

        return;
    }

    private void ExtinguishFires()
    {
        // Fire stations are collected from the stored ship once, on the first extinguishing frame,
        // and cached. Each station of type Fire is cast to FireStation.
        if(this.fireStations == null)
        {
            this.fireStations = new List<FireStation>();
            var station = this.ship.GetStationsOfType(StationType.Fire);
            for(var i = 0; i < station.Count; i++)
            {
                this.fireStations.Add((FireStation)station[i]);
            }
        }

        for (var i = 0; i < fireStations.Count; i++)
        {
            // Fires that are not burning are skipped, so Work runs only on stations with a live
            // fire.
            if(fireStations[i].fire.IsBurning == false)
            {
                continue;
            }

            this.fireStations[i].Work(this);
        }
    }

    private GameObject GetRainEffect()
    {
        if (rainObject != null)
        {
            return rainObject;
        }

        this.currentTimeAlive = 0f;

        var effectPrefab = ShipViewPrefabs.Instance.rain;
        // The rain is parented to the player ship and then moved to local zero, centring it on the
        // ship.
        var rain = GameObject.Instantiate(effectPrefab, shipTransform, true);
        rain.transform.localPosition = Vector3.zero;

        var particles = EvbeDex.Find.ComponentOnChild<ParticleSystem>(this, rain, "Rain");
        // The particles are stopped before their main duration is set, since Unity allows changing
        // that duration only while the system is not playing.
        particles.Stop();
        var main = particles.main;
        main.duration = ShipViewSettings.Instance.spellRainSaverDuration;
        particles.Play();

        rain.SetActive(false);

        this.rainObject = rain;

        return this.rainObject;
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
        this.GetRainEffect().SetActive(false);
        this.currentTimeAlive = 0f;
        this.maxTimeAlive = 0f;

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
        return ShipViewSettings.Instance.spellRainSaverDuration;
    }

    /// <summary>
    /// The rate comes from the count recorded at the last change. For example, with rates {1, 2,
    /// 4}, one station gives 1 and two give 2. Three or more fall through to the last entry, 4, and
    /// zero gives 0.
    /// </summary>
    public float GetIntensityDecreasePerSecond()
    {
        if(this.lastNumActiveStations <= 0)
        {
            return 0f;
        }

        if(this.lastNumActiveStations < this.fireIntensityDecresePerSecond.Length)
        {
            return this.fireIntensityDecresePerSecond[this.lastNumActiveStations - 1];
        }

        return this.fireIntensityDecresePerSecond[this.fireIntensityDecresePerSecond.Length - 1];
    }
}
