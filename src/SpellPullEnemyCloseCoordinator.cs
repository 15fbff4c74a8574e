/*
 * Pulls the enemy ship to the minimum distance while any registered pull station is active. On a
 * rise from zero in battle, Activate pauses the enemy's maneuvering, shows a harpoon effect at the
 * target point and tweens the enemy there with LeanTween. When the tween ends, it restarts
 * maneuvering and hides the effect. The active duration is timed only after the pull. At its end,
 * DeactivateAllStations unpauses maneuvering and deactivates the stations.
 */
using UnityEngine;
using System.Collections.Generic;
using shipview;

public class SpellPullEnemyCloseCoordinator : EvbeDex.SingletonBehavior<SpellPullEnemyCloseCoordinator>
{
    protected List<SpellPullEnemyClose> stations = new List<SpellPullEnemyClose>();
    protected int lastNumActiveStations;

    private float currentTimeActive;
    private float maxTimeActive;
    private GameObject harpoonShootEffectObject;
    private Transform effectAnchor;

    public void AddStation(SpellPullEnemyClose newStation, Ship newShip)
    {
        // Only the station is kept; the ship argument is not stored.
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
                if (currentTimeActive < maxTimeActive)
                {
                    // Time advances only once the harpoon effect exists and has been hidden by the
                    // tween's completion, so the pull itself does not use up the duration.
                    if(harpoonShootEffectObject != null && harpoonShootEffectObject.activeSelf == false)
                    {
                        currentTimeActive += Time.deltaTime;
                    }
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
            this.Activate();
        }

        // For example, with a duration of 4, a count change at elapsed 1 sets the end to 5.
        maxTimeActive = currentTimeActive + this.GetTimeActive(numActiveStations);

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

    private GameObject GetActivationEffect()
    {
        if (harpoonShootEffectObject != null)
        {
            return harpoonShootEffectObject;
        }

        // Elapsed time is reset only when the harpoon effect is first built.
        this.currentTimeActive = 0f;

        var effectPrefab = ShipViewPrefabs.Instance.harpoonShootEffect;
        var movingHarpoon = GameObject.Instantiate(effectPrefab);

        movingHarpoon.SetActive(false);

        this.harpoonShootEffectObject = movingHarpoon;
        return this.harpoonShootEffectObject;
    }
    
    private void Activate()
    {
        var enemyShipVisual = ShipViewGameObjects.Instance.EnemyShip.transform;

        // The target keeps the enemy's local height, zeroes its sideways offset and sets its depth
        // to the minimum enemy distance, all in the enemy's parent space. The effect is placed
        // there after conversion to world space.
        var toPosition = new Vector3(0f, enemyShipVisual.localPosition.y, ShipViewSettings.Instance.enemyShipDistanceMin);

        var effect = this.GetActivationEffect();
        effect.SetActive(true);
        effect.transform.position = enemyShipVisual.parent.TransformPoint(toPosition);

        EvbeDex.SingleInstanceBehavior<EnemyShipManeuverability>.Instance.PauseAndTargetCenter();

        // The start is captured before the tween. For example, t = 0.5 puts the enemy halfway
        // between start and target, and the tween runs t from 0 to 1 over the configured pull
        // time.
        var fromPosition = enemyShipVisual.localPosition;

        LeanTween.value(enemyShipVisual.gameObject, 0f, 1f, ShipViewSettings.Instance.spellPullEnemyClosePullTime)
                 .setOnUpdate((float t) => {
                     enemyShipVisual.localPosition = Vector3.Lerp(fromPosition, toPosition, t);
                 })
                 .setOnComplete(() => {
                     // Resetting elapsed time when the pull finishes gives the full duration after
                     // the pull. The end time was set to elapsed plus duration when Activate ran.
                     this.currentTimeActive = 0f;
                     EvbeDex.SingleInstanceBehavior<EnemyShipManeuverability>.Instance.RestartFromCurrentPosition();
                     effect.SetActive(false);
                 });
        
        return;
    }
    private void DeactivateAllStations()
    {
        EvbeDex.SingleInstanceBehavior<EnemyShipManeuverability>.Instance.UnPause();
        this.currentTimeActive = 0f;
        this.maxTimeActive = 0f;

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

    private float GetTimeActive(int numActiveStations)
    {
        return ShipViewSettings.Instance.spellPullEnemyCloseDuration;
    }
}
