/*
 * Puts the enemy ship to sleep while any registered incapacitation station is active, and ends it
 * after a configured duration. Update runs only in battle and compares the active station count
 * with the last recorded one. A rise from zero shows the sleeping effect and sets the enemy's
 * isSleeping flag. Any count change moves the end time to one duration past the current elapsed
 * time. An unchanged nonzero count advances the timer until it reaches the end; then
 * DeactivateAllStations hides the effect, clears the flag and deactivates the stations.
 */
using UnityEngine;
using System.Collections.Generic;
using shipview;

public class SpellEnemyShipIncapacitatedCoordinator : EvbeDex.SingletonBehavior<SpellEnemyShipIncapacitatedCoordinator>
{
    protected List<SpellEnemyShipIncapacitated> stations = new List<SpellEnemyShipIncapacitated>();
    protected int lastNumActiveStations;

    private GameObject sleepingEffectObject;
    private float currentTimeAlive;
    private float maxTimeAlive;
    private Transform effectAnchor;

    /// <summary>
    /// Only the station is kept; the ship argument is not stored.
    /// </summary>
    public void AddStation(SpellEnemyShipIncapacitated newStation, Ship newShip)
    {
        this.stations.Add(newStation);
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
                // Elapsed time grows only on frames where the count is unchanged and nonzero.
                if(currentTimeAlive < maxTimeAlive)
                {
                    currentTimeAlive += Time.deltaTime;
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
            this.GetSleepingEffect().SetActive(true);
            EvbeDex.SingleInstanceBehavior<EnemyShip>.Instance.isSleeping = true;
        }

        // For example, with a duration of 5, one station activating at elapsed 0 sets the end to
        // 5; a second station activating at elapsed 2 moves it to 7.
        maxTimeAlive = currentTimeAlive + this.GetTimeAlive(numActiveStations);

        this.lastNumActiveStations = numActiveStations;

        return;
    }

    /// <summary>
    /// Builds the effect on first use, parented to the enemy's effect anchor, and caches it. It is
    /// created inactive so the caller decides when to show it. The elapsed time is reset only on
    /// this first creation.
    /// </summary>
    private GameObject GetSleepingEffect()
    {
        if (sleepingEffectObject != null)
        {
            return sleepingEffectObject;
        }

        this.currentTimeAlive = 0f;

        var effectPrefab = ShipViewPrefabs.Instance.sleepingEffect;
        var position = this.GetEffectAnchor().position;
        var rotation = Quaternion.identity;
        var anchor = this.GetEffectAnchor();

        var effect = GameObject.Instantiate(effectPrefab, position, rotation, anchor);

        effect.SetActive(false);

        this.sleepingEffectObject = effect;

        return this.sleepingEffectObject;
    }

    private int GetNumActiveStations()
    {
        var numStations = 0;
        var stations = this.stations;

        for(var i = 0; i < stations.Count; i++)
        {
            var station = stations[i];

            if (station.IsSpellActive() == true)
            {
                numStations ++;
            }
        }

        return numStations;
    }

    private Transform GetEffectAnchor()
    {
        if(effectAnchor == null)
        {
            // The anchor is found once by its child path under the enemy ship and then cached.
            this.effectAnchor = EvbeDex.Find.ComponentOnChild<Transform>(this, ShipViewGameObjects.Instance.EnemyShip, "LoadedShipBobAnimationHolder/LoadedShip/EffectAnchor");
        }

        return effectAnchor;
    }

    private void DeactivateAllStations()
    {
        this.GetSleepingEffect().SetActive(false);
        EvbeDex.SingleInstanceBehavior<EnemyShip>.Instance.isSleeping = false;
        // Clearing both timers lets the next activation start its duration from zero.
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
        return ShipViewSettings.Instance.spellEnemyShipIncapacitatedDuration;
    }
}
