/*
 * Base class for voodoo spells attached to a station. Init stores the owning voodoo and picks a
 * sound id from the spell type. ActivateSpell and DeactivateSpell toggle the active flag, play
 * sounds and report spell-charge use. Subclasses mark themselves passive by overriding IsPassive,
 * which changes both the sound and the tracking in ActivateSpell.
 */
using UnityEngine;

public class Spell : MonoBehaviour 
{
    [HideInInspector] public Inventory.VoodooType spellType;
    [HideInInspector] public float cooldownTime;
    [HideInInspector] public float holdTimeBeforeFire;
	[HideInInspector] public string soundId = string.Empty;

    protected shipview.VisualVoodoo owner;
    protected bool spellIsActivated;
    bool hasActivatedFirstTime;

    public virtual void Init(shipview.VisualVoodoo voodoo)
    {
        owner = voodoo;

        // Types not listed keep whatever soundId already holds, empty by default.
        switch (spellType)
        {
            case Inventory.VoodooType.CrewDamageMultiplier:         soundId = "GoldSkinVoodoo"; break;
            case Inventory.VoodooType.CrewHealthRegenerate:         soundId = "HealthVoodoo"; break;
            case Inventory.VoodooType.CrewMovementSpeed:            soundId = "SpeedVoodoo"; break;
            case Inventory.VoodooType.GasCloud:                     soundId = "GasVoodoo"; break;
            case Inventory.VoodooType.IncapacitateEnemyShip:        soundId = "SleepVoodoo"; break;
            case Inventory.VoodooType.IncapacitateIntruders:        soundId = "ChickenVoodoo"; break;
            case Inventory.VoodooType.PlayerShipShield:             soundId = "ShieldVoodoo"; break;
            case Inventory.VoodooType.PullEnemyClose:               soundId = "HarpoonVoodoo"; break;
            case Inventory.VoodooType.SpawnSeaMonster:              soundId = "SeaMonsterVoodoo"; break;
            case Inventory.VoodooType.SummonCrewMember:             soundId = "SummonCrewMemberVoodoo"; break;

			case Inventory.VoodooType.FortunesFriend:               soundId = "FortunesFriendVoodoo"; break;
			case Inventory.VoodooType.CursedCompass:                soundId = "CursedCompassVoodoo"; break;
			case Inventory.VoodooType.MonsterMash:                  soundId = "MonsterMashVoodoo"; break;
			case Inventory.VoodooType.RainSaver:                    soundId = "RainSaverVoodoo"; break;
        }
    }

    public virtual bool IsPassive()
    {
        return false;
    }

    public bool IsSpellActive()
    {
        return spellIsActivated;
    }

    public virtual void ActivateSpell()
    {
        spellIsActivated = true;

        // A passive spell stays silent on its first activation and plays the sound on every later
        // one; a non-passive spell plays it every time.
        if (hasActivatedFirstTime || !IsPassive())
        {
            shipview.ShipViewSounds.Instance.OnSpellActivated(transform, soundId);
        }
        else
        {
            hasActivatedFirstTime = true;
        }

        // Only non-passive spells count as spending a spell charge in the session stats.
        if (!IsPassive())
        {
            ShipViewTracking.Instance.OnSpellChargeUsed();
        }
    }

    public virtual void DeactivateSpell()
    {
        spellIsActivated = false;

        // Deactivation plays its sound whether or not the spell is passive.
        shipview.ShipViewSounds.Instance.OnSpellDeactivated(transform, soundId);
    }
}
