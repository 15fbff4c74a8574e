/*
 * An active spell that takes its cooldown and charge time from the incapacitation settings. On
 * Init it registers with the coordinator that runs the shared sleeping effect.
 */
using shipview;
using EvbeDex;

public class SpellEnemyShipIncapacitated : Spell
{
    public SpellEnemyShipIncapacitated()
    {
    }

    public override void Init(VisualVoodoo voodoo)
    {
        base.Init(voodoo);

        this.cooldownTime = ShipViewSettings.Instance.spellEnemyShipIncapacitatedCooldown;
        this.holdTimeBeforeFire = ShipViewSettings.Instance.spellEnemyShipIncapacitatedChargeTime;

        SpellEnemyShipIncapacitatedCoordinator.Instance.AddStation(this, voodoo.ship);

        return;
    }

    public override bool IsPassive()
    {
        return false;
    }
}
