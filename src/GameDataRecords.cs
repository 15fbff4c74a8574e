using UnityEngine;
using System.Collections.Generic;
using encounters4;
using shipview;
using System.Linq;
using static ShipUnlock;


public sealed class TetraPlayerShipData {
    public string name;
    public TetraPlayerShipClass shipClass;
    public int goldstashCost;
    public int powerRank;
    public string prefabName;
    public string prefabNameMap;
    public ShipUnlockPredicate[] shipUnlockPredicates;
    public TetraModifier.Perk[] shipPerks;

    /// Used as a fallback in case no other first time special narrative exists.
    /// Example:  The "kraken_early_on" narrative is generic enough to be usable as the first special narrative with all ships.
    public string firstTimeSpecialNarrativeId;
}


// Data that's persisted across multiple playthroughs.
public sealed class GameDataPersistent {
    public bool hasPlayedTutorial;
    public int goldstash;
    public bool defeatedGhostShipWithKraken;
    /// <summary>
    /// Readonly lists are cleared and refilled by Reset rather than replaced, so outside references
    /// stay valid.
    /// </summary>
    public readonly List<TetraPlayerShipId> unlockedShips;
    public readonly ShipUnlockData shipUnlockData;

    public GameDataPersistent () {
        unlockedShips = new List<TetraPlayerShipId> ();
        shipUnlockData = new ShipUnlockData ();
        Reset ();
    }

    /// <summary>
    /// Restores the first-run state: no gold, no tutorial, and the Wreck as the only unlocked ship.
    /// </summary>
    public void Reset () {
        hasPlayedTutorial = false;
        goldstash = 0;
        defeatedGhostShipWithKraken = false;
        unlockedShips.Clear ();
        // The Wreck is always unlocked after a reset, so the list is never empty.
        unlockedShips.Add (TetraPlayerShipId.Wreck);
        shipUnlockData.Reset ();
    }
}


// Data that persists through a single map (straight) from low fuel to a harbour.
public sealed class GameDataPlaythrough {
    public int goldstashPending;
    public bool hasNewItemToEquip;
    public TetraPlayerShipId playerShipId;

    //0 is good, 1 is bad
    public float karma;

    public int numMapsPassed;
    public int numNodesPassed;
    public readonly TetraMapState mapState;
    public readonly Queue<Encounter> encounterQueue;
    public readonly List<Encounter> encounterHistory;
    public readonly List<CrewMemberData> crewMemberData;
    public readonly Dictionary<Inventory.InventoryType, int> inventoryAmount;
    public readonly Dictionary<Inventory.CargoType, int> numCargoStolen;
    
    // These aren't persisted but data copied from ship template
    public float shipHealthCapacity;

    public float shipHealthAmount;

    public readonly List<TetraModifier.Perk> gamePerks;

    // These are data persisted from one page to other pages (hence being here) but resetable
    public List<int> brokenRooms;
    public readonly Dictionary<ShipLayout.Location, ShipLayout.RoomDefinition> playerShipLayoutCustomization;
    public readonly HashSet<Inventory.VoodooType> hasSeenVoodoo;

    public PlaythroughGameOverReason gameOverReason;

    /// <summary>
    /// Every inventory and cargo type gets a zero entry, so lookups by any listed type always find
    /// a key.
    /// </summary>
    public GameDataPlaythrough () {
        gameOverReason = PlaythroughGameOverReason.None;
        mapState = new TetraMapState ();
        encounterQueue = new Queue<Encounter> ();
        encounterHistory = new List<Encounter> ();
        // Initial capacity of 16 is only a size hint; the crew list can grow past it.
        crewMemberData = new List<CrewMemberData> (16);
        inventoryAmount = new Dictionary<Inventory.InventoryType, int> ();
        numCargoStolen = new Dictionary<Inventory.CargoType, int> ();
        gamePerks = new List<TetraModifier.Perk> ();
        playerShipLayoutCustomization = new Dictionary<ShipLayout.Location, ShipLayout.RoomDefinition> ();
        hasSeenVoodoo = new HashSet<Inventory.VoodooType> ();
        brokenRooms = new List<int> ();

        foreach (var t in Inventory.inventoryTypeArray) {
            inventoryAmount.Add (t, 0);
        }
        foreach (var t in Inventory.cargoTypeArray) {
            numCargoStolen.Add (t, 0);
        }
    }


    public uint hash;
}
