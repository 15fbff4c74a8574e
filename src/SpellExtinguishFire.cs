/*
 * An active spell that takes its cooldown and charge time from the rain-saver settings. On Init it
 * registers itself with the fire-extinguishing coordinator.
 */
using shipview;
using EvbeDex;

public class SpellExtinguishFire : Spell
{
    public SpellExtinguishFire()
	{
	}

    public override void Init(VisualVoodoo voodoo)
    {
        base.Init(voodoo);

        this.cooldownTime = ShipViewSettings.Instance.spellRainSaverCooldown;
        this.holdTimeBeforeFire = ShipViewSettings.Instance.spellRainSaverChargeTime;

        SpellExtinguishFireCoordinator.Instance.AddStation(this, voodoo.ship);

        return;
    }

    public override bool IsPassive()
    {
        return false;
    }
}
