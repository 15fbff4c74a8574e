/*
 * An active spell that takes its sea monster cooldown and charge time from settings. On Init it
 * registers with the sea monster coordinator.
 */
using shipview;
using EvbeDex;

public class SpellSpawnSeaMonster : Spell
{
    public SpellSpawnSeaMonster()
    {
    }

    public override void Init(VisualVoodoo voodoo)
    {
        base.Init(voodoo);

        this.cooldownTime = ShipViewSettings.Instance.spellSeaMonsterCooldown;
        this.holdTimeBeforeFire = ShipViewSettings.Instance.spellSeaMonsterChargeTime;

        SpellSpawnSeaMonsterCoordinator.Instance.AddStation(this, voodoo.ship);

        return;
    }

    public override bool IsPassive()
    {
        return false;
    }
}
