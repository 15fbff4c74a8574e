/*
 * Holds Inspector-assigned icon sprites and resolves them three ways: encounter button icons
 * through a switch that falls back to the OK sprite, inventory types through a dictionary built on
 * first use, and names through a TextMeshPro sprite asset. Failed inventory and name lookups log
 * an error and return null, so callers must handle a missing sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class GuiIconsLookupTable : MonoBehaviour
{
    /// <summary>
    /// Sprite asset searched by GetSpriteFromSheet; it must be assigned before any name lookup.
    /// </summary>
    public TMP_SpriteAsset uiSpriteSheet;

    [Header("Button icons")]
    public Sprite ButtonOk;
    public Sprite ButtonClose;
    public Sprite ButtonIgnore;
    public Sprite ButtonAttack;
    public Sprite ButtonLoot;
    public Sprite ButtonTradeAccept;
    public Sprite ButtonTradeAcceptDisabled;
    public Sprite ButtonTradeDecline;
    public Sprite ButtonTalk;
    public Sprite ButtonGiveIn;
    public Sprite ButtonGiveInDisabled;
    public Sprite lootBackgroundGreen;
    public Sprite lootBackgroundRed;


    /// <summary>
    /// Most sprites in this and the next two groups are reached by inventory type through the table
    /// built in InitLookupTable.
    /// </summary>
    [Header("Cargo Items")]
    public Sprite itemHealth;
    public Sprite itemFood;
    public Sprite itemAmmo;
    public Sprite itemGold;
    public Sprite itemSpellCharge;
    public Sprite itemXP;
    public Sprite itemCrewMember;

    [Header("Cannons")]
    public Sprite cannonRegular;
    public Sprite cannonRegularX3;
    public Sprite cannonFire;
    public Sprite cannonMortar;
    public Sprite cannonMega;
    public Sprite cannonHeavDuty;
    public Sprite cannonSailSlasher;
    public Sprite cannonShotgun;
    public Sprite cannonBait;
    public Sprite cannonMachinegun;

    [Header("Voodoo Items")]
    public Sprite spellHealthRegen;
    public Sprite spellMoveSpeed;
    public Sprite spellDamageMult;
    public Sprite spellShield;
    public Sprite spellIncapacitateEnemyShip;
    public Sprite spellIncapacitateIntruders;
    public Sprite spellPullEnemyClose;
    public Sprite spellGasCloud;
    public Sprite spellSpawnSeaMonster;
    public Sprite spellSummonCrewMember;
    public Sprite spellFortunesFriend;
    public Sprite spellCursedCompass;
    public Sprite spellMonsterMash;
    public Sprite spellRainSaver;

    private Dictionary<Inventory.InventoryType, Sprite> iconLookup = null;

    private bool iconLookupInitialized = false;

    /// <summary>
    /// Stores the sprite references held at this moment, so reassigning a field later does not
    /// change the lookup result for that type.
    /// </summary>
    void InitLookupTable()
    {
        iconLookupInitialized = true;
        // Keys must stay distinct, since the collection initializer calls Add, which throws
        // ArgumentException on a duplicate key.
        iconLookup = new Dictionary<Inventory.InventoryType, Sprite> {
            { Inventory.CargoType.Ammo, itemAmmo },
            { Inventory.CargoType.Food, itemFood },
            { Inventory.CargoType.Gold, itemGold },
            { Inventory.CargoType.SpellCharge, itemSpellCharge },
            { Inventory.CargoType.XP, itemXP },

            { Inventory.CannonType.Regular_E_Regular, cannonRegular },
            { Inventory.CannonType.Regular_Regular_Regular, cannonRegularX3 },
            { Inventory.CannonType.Fire_E_Fire, cannonFire },
            { Inventory.CannonType.E_Mortar_E, cannonMortar },
            { Inventory.CannonType.E_Mega_E, cannonMega },
            { Inventory.CannonType.HeavyDuty_E_HeavyDuty, cannonHeavDuty },
            { Inventory.CannonType.SailSlasher_E_SailSlasher, cannonSailSlasher },
            { Inventory.CannonType.E_Shotgun_E, cannonShotgun },
            { Inventory.CannonType.E_Bait_E, cannonBait },
            { Inventory.CannonType.E_MachineGun_E, cannonMachinegun },

            { Inventory.VoodooType.CrewHealthRegenerate, spellHealthRegen },
            { Inventory.VoodooType.CrewMovementSpeed, spellMoveSpeed },
            { Inventory.VoodooType.CrewDamageMultiplier, spellDamageMult },
            { Inventory.VoodooType.PlayerShipShield, spellShield },
            { Inventory.VoodooType.IncapacitateEnemyShip, spellIncapacitateEnemyShip },
            { Inventory.VoodooType.IncapacitateIntruders, spellIncapacitateIntruders },
            { Inventory.VoodooType.PullEnemyClose, spellPullEnemyClose },
            { Inventory.VoodooType.RainSaver, spellRainSaver },

            { Inventory.VoodooType.GasCloud, spellGasCloud },
            { Inventory.VoodooType.SpawnSeaMonster, spellSpawnSeaMonster },
            { Inventory.VoodooType.SummonCrewMember, spellSummonCrewMember },
            { Inventory.VoodooType.FortunesFriend, spellFortunesFriend },
            { Inventory.VoodooType.CursedCompass, spellCursedCompass },
            { Inventory.VoodooType.MonsterMash, spellMonsterMash },
        };
    }

    /// <summary>
    /// Each listed icon returns its own field, disabled variants included; any other value falls
    /// through to ButtonOk.
    /// </summary>
    public Sprite GetButtonSprite(EncounterGUI.ButtonIcon icon)
    {
        switch (icon)
        {
            case EncounterGUI.ButtonIcon.Ok:
                return ButtonOk;
            case EncounterGUI.ButtonIcon.Close:
                return ButtonClose;
            case EncounterGUI.ButtonIcon.Ignore:
                return ButtonIgnore;
            case EncounterGUI.ButtonIcon.Attack:
                return ButtonAttack;
            case EncounterGUI.ButtonIcon.Loot:
                return ButtonLoot;
            case EncounterGUI.ButtonIcon.TradeAccept:
                return ButtonTradeAccept;
            case EncounterGUI.ButtonIcon.TradeDecline:
                return ButtonTradeDecline;
            case EncounterGUI.ButtonIcon.TradeAcceptDisabled:
                return ButtonTradeAcceptDisabled;
            case EncounterGUI.ButtonIcon.Talk:
                return ButtonTalk;
            case EncounterGUI.ButtonIcon.GiveIn:
                return ButtonGiveIn;
            case EncounterGUI.ButtonIcon.GiveInDisabled:
                return ButtonGiveInDisabled;
            default:                
                return ButtonOk;
        }
    }

    public Sprite GetSpriteFromInventoryEnum(Inventory.InventoryType t)
    {
        // Builds the table lazily; once built the dictionary is non-null, so this runs at most
        // once per component.
        if (iconLookup == null)
        {
            InitLookupTable();
        }
        Sprite res;
        // A type with no row in the table logs an error and yields null instead of throwing.
        bool success = iconLookup.TryGetValue(t, out res);
        if (success) {
            return res;
        } else {
            Debug.LogError("Failed to retrieve sprite for type " + t);
            return null;
        }
    }

    /// <summary>
    /// Finds the index of the named sprite in uiSpriteSheet, then returns the Sprite stored at that
    /// index in spriteInfoList.
    /// </summary>
    public Sprite GetSpriteFromSheet(string name)
    {
        var id = uiSpriteSheet.GetSpriteIndexFromName(name);
        // -1 is the not-found result; returning here avoids indexing spriteInfoList with it.
        if (id == -1) {
            Debug.LogErrorFormat("Failed to retrieve sprite from spritesheet, id=-1 for " + name);
            return null;
        }
        var sprite = uiSpriteSheet.spriteInfoList[id].sprite;
        return sprite;
    }
}
