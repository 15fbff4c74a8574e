/*
 * An active spell that takes its shield cooldown and charge time from settings. On Init it
 * registers with the shield coordinator, which owns the shield object.
 */
using shipview;
using EvbeDex;

public class SpellPlayerShipShield : Spell
{
    public SpellPlayerShipShield()
	{
	}

    public override void Init(VisualVoodoo voodoo)
    {
        base.Init(voodoo);

        this.cooldownTime = ShipViewSettings.Instance.spellPlayerShipShieldCooldown;
        this.holdTimeBeforeFire = ShipViewSettings.Instance.spellPlayerShipShieldChargeTime;

        SpellPlayerShipShieldCoordinator.Instance.AddStation(this, voodoo.ship);
        return;
    }

    public override bool IsPassive()
    {
        return false;
    }
}
