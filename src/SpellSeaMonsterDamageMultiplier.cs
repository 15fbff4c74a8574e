/*
 * A passive spell that, while active, sets hasBuff on the sea monster coordinator and shows its
 * "SpellActivated" child. It registers with no coordinator on Init. It looks the coordinator up on
 * first activation and caches it.
 */
using UnityEngine;
using shipview;

/// <summary>
/// Can be extended further in Possition to convey how many spells have been invoked and to chnage values according
/// </summary>

public class SpellSeaMonsterDamageMultiplier : Spell
{
    private GameObject spellActiveRoot;
    private SpellSpawnSeaMonsterCoordinator seaMonsterSpellCoordinator;

    public SpellSeaMonsterDamageMultiplier()
    {
    }

    public override void Init(VisualVoodoo voodoo)
    {
        base.Init(voodoo);
    }

    public override bool IsPassive()
    {
        return true;
    }

    public override void ActivateSpell()
    {
        base.ActivateSpell();

        RefreshVisuals();

        // The coordinator is looked up once and cached. Deactivation clears the flag only if an
        // earlier activation found it.
        if (seaMonsterSpellCoordinator == null)
        {
            seaMonsterSpellCoordinator = EvbeDex.SingletonBehavior<SpellSpawnSeaMonsterCoordinator>.Instance;
        }

        if (seaMonsterSpellCoordinator != null)
        {
            seaMonsterSpellCoordinator.hasBuff = true;
        }
    }


    public override void DeactivateSpell()
    {
        base.DeactivateSpell();

        RefreshVisuals();

        if(seaMonsterSpellCoordinator != null)
        {
            seaMonsterSpellCoordinator.hasBuff = false;
        }
    }

    private void Awake()
    {
        // RefreshVisuals relies on this child being found here before any activation or
        // deactivation.
        spellActiveRoot = EvbeDex.Find.ChildByName(this, "SpellActivated");

        RefreshVisuals();
    }

    private void RefreshVisuals()
    {
        spellActiveRoot.SetActive(spellIsActivated);
    }


}
