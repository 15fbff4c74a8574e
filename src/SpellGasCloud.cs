/*
 * An active spell that takes its cooldown and charge time from the gas-cloud settings. On Init it
 * registers with the gas cloud coordinator.
 */
using shipview;
using EvbeDex;

public class SpellGasCloud : Spell
{
    public SpellGasCloud()
	{
	}

    public override void Init(VisualVoodoo voodoo)
    {
        base.Init(voodoo);

        this.cooldownTime = ShipViewSettings.Instance.spellGasCloudCooldown;
        this.holdTimeBeforeFire = ShipViewSettings.Instance.spellGasCloudChargeTime;

        SpellGasCloudCoordinator.Instance.AddStation(this, voodoo.ship);

        return;
    }

    public override bool IsPassive()
    {
        return false;
    }
}
