/*
 * A passive spell that, by its spellType, registers with one of three crew coordinators and shows
 * its "SpellActivated" child while active. A spellType outside those three cases registers with
 * none.
 */
using UnityEngine;
using shipview;

/// <summary>
/// Can be extended further in Possition to convey how many spells have been invoked and to chnage values according
/// </summary>

public class SpellPassiveWithCoordinator : Spell
{
    private GameObject spellActiveRoot;

    public SpellPassiveWithCoordinator()
    {
    }

    public override void Init(VisualVoodoo voodoo)
    {
        base.Init(voodoo);

        switch (spellType)
        {
            case Inventory.VoodooType.CrewHealthRegenerate:
                SpellCrewHealthRegenerateCoordinator.Instance.AddStation(this, voodoo.crew);
                break;
            case Inventory.VoodooType.CrewDamageMultiplier:
                SpellCrewDamageMultiplierCoordinator.Instance.AddStation(this, voodoo.crew);
                break;
            case Inventory.VoodooType.CrewMovementSpeed:
                SpellCrewMovementSpeedCoordinator.Instance.AddStation(this, voodoo.crew);
                break;
        }
    }

    public override bool IsPassive()
    {
        return true;
    }

    public override void ActivateSpell()
    {
        // Visuals are refreshed after the base call so they match the activation state the base
        // leaves.
        base.ActivateSpell();

        this.RefreshVisuals();
    }


    public override void DeactivateSpell()
    {
        base.DeactivateSpell();

        this.RefreshVisuals();
    }

    private void Awake()
    {
        // RefreshVisuals uses this child, so it must be found here before any activation or
        // deactivation refreshes the visuals.
        this.spellActiveRoot = EvbeDex.Find.ChildByName(this, "SpellActivated");

        this.RefreshVisuals();
    }

    private void RefreshVisuals()
    {
        this.spellActiveRoot.SetActive(this.spellIsActivated);
    }


}
