/*
 * Summons a temporary skeleton crew member when the spell fires. Each summoned member carries a
 * SummonedCrewMember component that reports back through OnMemberRelease. The spell stays active
 * until the last summoned member is released.
 */
using System.Collections.Generic;
using UnityEngine;
using EvbeDex;
using shipview;

public class SpellSummonCrewMember : Spell {
    private Crew crew;

    private List<SummonedCrewMember> summonedCrewMembers = new List<SummonedCrewMember>();
    public override void Init(VisualVoodoo voodoo)
    {
	    base.Init(voodoo);
	    crew = owner.crew;
	    // Cooldown and charge time come from the global view settings, not from the crew table.
	    cooldownTime = ShipViewSettings.Instance.spellSummonCrewMemberCooldown;
	    holdTimeBeforeFire = ShipViewSettings.Instance.spellSummonCrewMemberChargeTime;
    }
    public override bool IsPassive()
    {
	    return false;
    }


    public override void ActivateSpell()
    {
	    base.ActivateSpell();
	    // Falls back to the first table entry if no entry has the ID "skeleton".
	    GameParameters.CrewTable.CrewTableEntry crewEntry = GameParameters.CrewTable.crew[0];
	    bool found = false;
	    for (int i = 0; i < GameParameters.CrewTable.crew.Length; i++) {
		    if (GameParameters.CrewTable.crew[i].ID == "skeleton") {
			    crewEntry = GameParameters.CrewTable.crew[i];
			    found = true;
			    break;
		    }
	    }

	    // Table health is on a 0–100 scale and is converted here, so a table value of 80 gives
	    // 0.8. The room comes from the casting voodoo station.
	    CrewMemberData data = new CrewMemberData
	    {
		    templateID = crewEntry.ID,
		    name = "Dead member",
		    assignedRoom = owner.station.inRoomNumber,
		    health = crewEntry.health/100f,
	    };

	    // A room counts as full at three assigned members, including members who were not
	    // summoned.
	    if (crew.GetMembersAssignedToRoom(data.assignedRoom).Count >= 3) {
		    data.assignedRoom = -1; // no room available
	    }
	    
	    GameObject newCrewMemberGO = crew.SpawnCrewMember(data, false, 0, true);
	    SummonedCrewMember smc = newCrewMemberGO.AddComponent<SummonedCrewMember>();
	    smc.Init(this);
	    smc.OnSummon();
	    summonedCrewMembers.Add(smc);
    }

    /// <summary>
    /// Each release shrinks the tracked list, and only the release that empties it deactivates the
    /// spell.
    /// </summary>
    public void OnMemberRelease(SummonedCrewMember member) {
	    summonedCrewMembers.Remove(member);
	    if (summonedCrewMembers.Count == 0) {
		    DeactivateSpell();
	    }
    }
}
