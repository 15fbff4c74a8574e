/*
 * Covers the enemy ship in gas while any registered gas station is active, or blows it up at once
 * if the enemy is already on fire. Update runs only in battle and first counts down any running
 * explosion, hiding it when time runs out. It then applies count-change timing. A rise from zero
 * either triggers the combo explosion, or shows the gas and sets the enemy's hasGas flag. A count
 * change sets the end time, and an unchanged nonzero count advances the timer until
 * DeactivateAllStations clears the gas.
 */
using UnityEngine;
using System.Collections.Generic;
using shipview;

public class SpellGasCloudCoordinator : EvbeDex.SingletonBehavior<SpellGasCloudCoordinator>
{
    protected List<SpellGasCloud> stations = new List<SpellGasCloud>();
    protected int lastNumActiveStations;

    private GameObject gasEffectObject;
    private GameObject gasFireExplosion;
    private float currentTimeAlive;
    private float maxTimeAlive;
    private Transform effectAnchor;
    private EnemyShip enemy;
    private Ship ship;

    private float explosionTime;

    public void AddStation(SpellGasCloud newStation, Ship newShip)
    {
        this.stations.Add(newStation);
        // The ship from the last registration is used for the raycast origin in the explosion.
        this.ship = newShip;
        return;
    }

    public override void Awake()
    {
        base.Awake();
        this.lastNumActiveStations = 0;

        // The enemy is fetched once in Awake and used directly by the rest of the class.
        this.enemy = EvbeDex.SingleInstanceBehavior<EnemyShip>.GetInstance();

        return;
    }

    private void Update()
    {
        if (ShipViewMode.IsInBattle() == false)
        {
            return;
        }

        if(explosionTime > 0f)
        {
            // With an explosion duration of 1.5, the explosion is hidden on the first frame on
            // which the remaining time drops below zero; it is then clamped to 0 so this block
            // stops running.
            explosionTime -= Time.deltaTime;

            if(explosionTime < 0f)
            {
                explosionTime = 0f;

                this.gasFireExplosion.SetActive(false);
            }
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
                if (currentTimeAlive < maxTimeAlive)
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
            // A burning enemy gets the explosion instead of a gas cloud. Stations are deactivated
            // both inside OnGasFireComboExplosion and again here.
            if (enemy.IsOnFire == true)
            {
                this.OnGasFireComboExplosion();
                this.DeactivateAllStations();
            }
            else
            {
                this.GetGasEffect().SetActive(true);
                enemy.hasGas = true;
            }
        }

        // Even after the explosion branch, the end time and the count are still recorded.
        maxTimeAlive = currentTimeAlive + this.GetTimeAlive(numActiveStations);

        this.lastNumActiveStations = numActiveStations;

        return;
    }

    private GameObject GetGasEffect()
    {
        if (gasEffectObject != null)
        {
            return gasEffectObject;
        }

        // Elapsed time is reset only when the gas effect is first built.
        this.currentTimeAlive = 0f;

        var effectPrefab = ShipViewPrefabs.Instance.gasEffect;
        var gas = GameObject.Instantiate(effectPrefab, GetEffectAnchor(), true);
        gas.transform.localPosition = Vector3.zero;

        // The cloud's particle duration is set to the gas duration while the system is stopped,
        // then playback restarts.
        var particles = EvbeDex.Find.ComponentOnChild<ParticleSystem>(this, gas, "DustWave/Cloud");
        particles.Stop();
        var main = particles.main;
        main.duration = ShipViewSettings.Instance.spellGasCloudGasDuration;
        particles.Play();

        gas.SetActive(false);

        this.gasEffectObject = gas;
        return this.gasEffectObject;
    }
    
    /// <summary>
    /// The first call instantiates the explosion at the enemy effect anchor. It casts a ray from
    /// the player ship's "Ship" child toward the anchor, limited to the Enemy layer and to the
    /// anchor's distance. On a hit, it moves the explosion to the hit point in the anchor's local
    /// space, so it sits on the enemy hull facing the player. Later calls reuse that cached object
    /// and position.
    /// </summary>
    public void OnGasFireComboExplosion()
    {
        if (this.gasFireExplosion == null)
        {
            this.gasFireExplosion = GameObject.Instantiate(ShipViewPrefabs.Instance.gasAndFireComboExplosion, GetEffectAnchor(), true);
            gasFireExplosion.transform.localPosition = Vector3.zero;

            var shipTransform = EvbeDex.Find.ChildTransformByName(this, this.ship.transform, "Ship");
            var layerMask = 1 << LayerMask.NameToLayer("Enemy");
            RaycastHit hit;

            // The effectAnchor field is read directly here because GetEffectAnchor, called just
            // above, has already filled it.
            Vector3 disp = effectAnchor.position - shipTransform.position;
            Ray ray = new Ray(shipTransform.position, disp);
            if (Physics.Raycast(ray, out hit, disp.magnitude, layerMask))
            {
                gasFireExplosion.transform.localPosition = this.effectAnchor.InverseTransformPoint(hit.point);
            }
        }

        this.gasFireExplosion.SetActive(true);

        // Starts the countdown that Update uses to hide the explosion again.
        explosionTime = ShipViewSettings.Instance.spellGasCloudExplosionDuration;
        EvbeDex.SingleInstanceBehavior<ShipViewSounds>.Instance.OnFireGasExplosion(this.effectAnchor);


        enemy.ApplyDamage(ShipViewSettings.Instance.spellGasCloudExplosionDamage, false);

        this.DeactivateAllStations();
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

    private Transform GetEffectAnchor()
    {
        if (effectAnchor == null)
        {
            this.effectAnchor = EvbeDex.Find.ComponentOnChild<Transform>(this, ShipViewGameObjects.Instance.EnemyShip, "LoadedShipBobAnimationHolder/LoadedShip/EffectAnchor");
        }

        return effectAnchor;
    }

    private void DeactivateAllStations()
    {
        this.GetGasEffect().SetActive(false);
        enemy.hasGas = false;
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
        return ShipViewSettings.Instance.spellGasCloudGasDuration;
    }
}
