/*
 * An active spell that, when activated, replaces every current intruder with a chicken object and
 * then ends itself at once. Init takes the crew from the owner and its timing from settings, and
 * registers with no coordinator.
 */
using shipview;
using UnityEngine;
using System.Collections.Generic;

public class SpellIntrudersIncapacitated : Spell
{
    private Crew crew;
    private List<CrewMember> intruders;
    private List<GameObject> chickens = new List<GameObject>();
    
    public SpellIntrudersIncapacitated()
    {
    }

    public override void Init(VisualVoodoo voodoo)
    {
        base.Init(voodoo);

        this.crew = base.owner.crew;

        this.cooldownTime = ShipViewSettings.Instance.spellIntrudersIncapacitatedCooldown;
        this.holdTimeBeforeFire = ShipViewSettings.Instance.spellIntrudersIncapacitatedChargeTime;
    }

    public override bool IsPassive()
    {
        return false;
    }

    public override void ActivateSpell()
    {
        base.ActivateSpell();

        // Each intruder gets a chicken at its world position, turned about the vertical axis by
        // the configured degrees, parented to the crew and scaled uniformly. The intruder is then
        // marked for removal through the crew. Chickens accumulate in the list, which nothing here
        // clears.
        this.intruders = this.crew.GetIntruders();

        for(var i = 0; i < intruders.Count; i++)
        {
            var chicken = GameObject.Instantiate(ShipViewPrefabs.Instance.chicken, 
                                                 intruders[i].gameObject.transform.position, 
                                                 Quaternion.Euler(0f, ShipViewSettings.Instance.spellIntrudersIncapacitatedChickenRotationDegrees, 0f),
                                                 this.crew.transform);

            chicken.transform.localScale = new Vector3(1f, 1f, 1f) * ShipViewSettings.Instance.spellIntrudersIncapacitatedChickenScale;

            this.chickens.Add(chicken);

            this.crew.MarkForRemoval(this.intruders[i]);
        }

        // Deactivating straight after activation makes this a one-shot effect.
        this.DeactivateSpell();

        return;
    }
}
