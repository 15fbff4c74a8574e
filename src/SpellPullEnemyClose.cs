/*
 * An active spell that takes its pull cooldown and charge time from settings. On Init it registers
 * with the pull coordinator.
 */
using shipview;
using EvbeDex;

public class SpellPullEnemyClose : Spell
{
    public SpellPullEnemyClose()
    {
    }

    public override void Init(VisualVoodoo voodoo)
    {
        base.Init(voodoo);

        this.cooldownTime = ShipViewSettings.Instance.spellPullEnemyCloseCooldown;
        this.holdTimeBeforeFire = ShipViewSettings.Instance.spellPullEnemyCloseChargeTime;

        SpellPullEnemyCloseCoordinator.Instance.AddStation(this, voodoo.ship);

        return;
    }

    public override bool IsPassive()
    {
        return false;
    }
}
