/*
 * Defines ship-unlock conditions as small predicate objects that read a shared table of per-ship
 * gameplay tallies and turn it into a yes/no unlock decision plus a localized progress sentence.
 * ShipUnlockData holds one dictionary per statistic, keyed by ship id and, for most, by a second
 * enum, all pre-filled with starting values so indexer lookups find every listed key. Each
 * predicate gets its ship, category and threshold through its constructor, then reads
 * session.ShipUnlockData in both Evaluate and CalcUnlockString without assigning into it. Several
 * predicates treat TetraPlayerShipId.None as "all ships" and combine the per-ship values instead
 * of reading one.
 */
using System.Collections.Generic;
using System.Linq;
using EvbeDex;
using UnityEngine;

/// <summary>
/// Groups the tally store and every unlock predicate; it has no state of its own, so all tallies
/// live in whichever ShipUnlockData instance the session exposes.
/// </summary>
public static class ShipUnlock {
    /// <summary>
    /// Mutable per-ship statistics store. Every field is readonly, so the dictionary objects are
    /// fixed at construction and only their contents change; nothing in this class raises a
    /// counter, and Reset returns each entry to its starting value. Names ending in Max or Min hold
    /// a best-so-far value rather than a running total, which matters when predicates combine them
    /// across ships.
    /// </summary>
    public sealed class ShipUnlockData {
        /// <summary>
        /// (ShipId x EncounterType) => int
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, Dictionary<EncounterType, int>> numMapsTravelledSinceEncounterMax;

        // num times player reached waters (ports + open waters)
        /// <summary>
        /// (ShipId x EncounterType) => int
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, Dictionary<EncounterType, int>> numEncountersReached;
        /// <summary>
        /// (ShipId x EncounterType) => int
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, Dictionary<EncounterType, int>> numEncountersSurvived;
        /// <summary>
        /// (ShipId x EncounterFaction) => int
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, Dictionary<EncounterFaction, int>> numShipsSunk;
        /// <summary>
        /// (ShipId x Inventory.MainType) => int
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, Dictionary<Inventory.MainType, int>> numInventoryEquippedMax;
        /// <summary>
        /// (ShipId x Inventory.CargoType) => int
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, Dictionary<Inventory.CargoType, int>> numCargoPurchased;
        /// <summary>
        /// (ShipId x Inventory.CargoType) => int
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, Dictionary<Inventory.CargoType, int>> numCargoStolen;
        /// <summary>
        /// (ShipId x Inventory.CargoType) => int
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, Dictionary<Inventory.CargoType, int>> numCargoStolenMax;
        /// <summary>
        /// ShipId => Inventory.InventoryType[], 1-length Inventory.InventoryType[] is a block with a single tile.
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, List<Inventory.InventoryType[]>> inventoryConfigs;
        /// <summary>
        /// ShipId => float
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, float> shipRepairHpMax;
        /// <summary>
        /// ShipId => int
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, int> numMapsTravelledMax;
        /// <summary>
        /// ShipId => int
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, int> numBattlesMax;
        /// <summary>
        /// ShipId => int
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, int> numKrakenSummoned;
        /// <summary>
        /// ShipId => int
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, int> numCannonsFired;
        /// <summary>
        /// ShipId => int
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, int> numCannonsFiredInBattlesWonMin;
        /// <summary>
        /// ShipId => int
        /// </summary>
        public readonly Dictionary<TetraPlayerShipId, int> numCrewMax;

        /// <summary>
        /// Builds every table from the same key arrays, giving each ship a zero for every encounter
        /// type, faction, main item type or cargo type, and an empty config list. Pre-filling lets
        /// predicates use the indexer without a missing-key exception for any key in those arrays;
        /// ToDictionary throws if an array contains the same key twice.
        /// </summary>
        public ShipUnlockData() {
            // create dictionaries
            numMapsTravelledSinceEncounterMax = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => GameData.encounterTypeArray.ToDictionary(
                    encounterType => encounterType,
                    encounterType => 0));
            numEncountersReached = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => GameData.encounterTypeArray.ToDictionary(
                    encounterType => encounterType,
                    encounterType => 0));
            numEncountersSurvived = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => GameData.encounterTypeArray.ToDictionary(
                    encounterType => encounterType,
                    encounterType => 0));
            numShipsSunk = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => GameData.encounterFactionArray.ToDictionary(
                    faction => faction,
                    faction => 0));
            numInventoryEquippedMax = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => Inventory.mainTypeArray.ToDictionary(
                    item => item,
                    item => 0));
            numCargoPurchased = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => Inventory.cargoTypeArray.ToDictionary(
                    cargo => cargo,
                    cargo => 0));
            numCargoStolen = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => Inventory.cargoTypeArray.ToDictionary(
                    cargo => cargo,
                    cargo => 0));
            numCargoStolenMax = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => Inventory.cargoTypeArray.ToDictionary(
                    cargo => cargo,
                    cargo => 0));
            // Each ship gets its own list object, so clearing or filling one ship's configurations
            // never touches another's.
            inventoryConfigs = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => new List<Inventory.InventoryType[]>());
            shipRepairHpMax = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => 0f);
            numMapsTravelledMax = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => 0);
            numBattlesMax = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => 0);
            numKrakenSummoned = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => 0);
            numCannonsFired = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => 0);
            // Starts at int.MaxValue, not zero, so it acts as "no value recorded yet": a
            // minimum-tracking update can only lower it, whereas a zero start would make the
            // fewest-cannons condition look met from the beginning for any threshold of 0 or more.
            numCannonsFiredInBattlesWonMin = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => int.MaxValue);
            numCrewMax = GameData.tetraPlayerShipIdArray.ToDictionary(
                shipId => shipId,
                shipId => 0);
        }

        /// <summary>
        /// Writes the starting values back into the existing dictionaries instead of building new
        /// ones, which the readonly fields require. It walks the same key arrays as the
        /// constructor, so each touched entry ends with the constructor's value; assigning through
        /// the indexer would also add an inner key if one were missing.
        /// </summary>
        public void Reset() {
            // Reading an outer table with numMapsTravelledSinceEncounterMax[shipId] throws for a
            // ship id the constructor did not add, so this loop depends on the ship array being
            // the same one used at construction.
            for (int i = 0, length = GameData.tetraPlayerShipIdArray.Length; i < length; i++) {
                TetraPlayerShipId shipId = GameData.tetraPlayerShipIdArray[i];

                // numMapsTravelledSinceEncounterMax, numEncountersReached, numEncountersSurvived
                Dictionary<EncounterType, int> numMapsTravelledSinceEncounterDict = numMapsTravelledSinceEncounterMax[shipId];
                Dictionary<EncounterType, int> numEncountersReachedDict = numEncountersReached[shipId];
                Dictionary<EncounterType, int> numEncountersSurvivedDict = numEncountersSurvived[shipId];
                for (int j = 0, encounterLength = GameData.encounterTypeArray.Length; j < encounterLength; j++) {
                    EncounterType encounterType = GameData.encounterTypeArray[j];
                    numMapsTravelledSinceEncounterDict[encounterType] = 0;
                    numEncountersReachedDict[encounterType] = 0;
                    numEncountersSurvivedDict[encounterType] = 0;
                }

                // numShipsSunk
                Dictionary<EncounterFaction, int> numShipsSunkDict = numShipsSunk[shipId];
                for (int j = 0, factionLength = GameData.encounterFactionArray.Length; j < factionLength; j++) {
                    numShipsSunkDict[GameData.encounterFactionArray[j]] = 0;
                }

                // numInventoryEquippedMax
                Dictionary<Inventory.MainType, int> numInventoryEquippedMaxDict = numInventoryEquippedMax[shipId];
                for (int j = 0, itemLength = Inventory.mainTypeArray.Length; j < itemLength; j++) {
                    numInventoryEquippedMaxDict[Inventory.mainTypeArray[j]] = 0;
                }

                // numCargoPurchased, numCargoStolen, numCargoStolenMax
                Dictionary<Inventory.CargoType, int> numCargoPurchasedDict = numCargoPurchased[shipId];
                Dictionary<Inventory.CargoType, int> numCargoStolenDict = numCargoStolen[shipId];
                Dictionary<Inventory.CargoType, int> numCargoStolenMaxDict = numCargoStolenMax[shipId];
                for (int j = 0, cargoLength = Inventory.cargoTypeArray.Length; j < cargoLength; j++) {
                    numCargoPurchasedDict[Inventory.cargoTypeArray[j]] = 0;
                    numCargoStolenDict[Inventory.cargoTypeArray[j]] = 0;
                    numCargoStolenMaxDict[Inventory.cargoTypeArray[j]] = 0;
                }

                // inventoryConfigs
                List<Inventory.InventoryType[]> inventoryConfigsList = inventoryConfigs[shipId];
                // Clears rather than replaces the list, so the list object stored for the ship
                // stays the same one.
                inventoryConfigsList.Clear();

                // shipRepairHpMax, numMapsTravelledMax, numBattlesMax
                shipRepairHpMax[shipId] = 0;
                numMapsTravelledMax[shipId] = 0;
                numBattlesMax[shipId] = 0;

                // numKrakenSummoned
                numKrakenSummoned[shipId] = 0;

                // numCannonsFired
                numCannonsFired[shipId] = 0;

                // numCannonsFiredInBattlesWonMin
                numCannonsFiredInBattlesWonMin[shipId] = int.MaxValue;

                // numCrewMax
                numCrewMax[shipId] = 0;
            }
        }
    }

    /// <summary>
    /// Contract for one unlock condition: Evaluate decides whether the condition holds for the
    /// given session, and CalcUnlockString returns the localized description, in most subclasses
    /// with current progress filled in. The session is passed on every call, so a predicate object
    /// holds only its configuration and can be shared.
    /// </summary>
    public abstract class ShipUnlockPredicate {
        public abstract bool Evaluate(GameDataSession session);
        public abstract string CalcUnlockString(GameDataSession session);
    }

    /// <summary>
    /// Met when the number of times an encounter type was reached hits countThreshold, for one ship
    /// or, with TetraPlayerShipId.None, for all ships combined.
    /// </summary>
    public sealed class NumEncountersReached : ShipUnlockPredicate {
        readonly TetraPlayerShipId shipId;
        readonly EncounterType encounterType;
        readonly int countThreshold;

        public NumEncountersReached(TetraPlayerShipId shipId, EncounterType encounterType, int countThreshold) {
            this.shipId = shipId;
            this.encounterType = encounterType;
            this.countThreshold = countThreshold;
        }

        /// <summary>
        /// A specific ship reads one cell; None sums that encounter type across every ship's
        /// dictionary. Example: ship A at 2 and ship B at 3 give 5 for None, so a threshold of 4
        /// passes for None but fails for A alone.
        /// </summary>
        int GetCount(GameDataSession session) {
            if (shipId != TetraPlayerShipId.None) {
                return session.ShipUnlockData.numEncountersReached[shipId][encounterType];
            } else {
                int count = 0;
                foreach (Dictionary<EncounterType, int> numEncountersDict in session.ShipUnlockData.numEncountersReached.Values) {
                    count += numEncountersDict[encounterType];
                }
                return count;
            }
        }

        public override bool Evaluate(GameDataSession session) {
            // Uses >=, so a threshold of 0 is met before anything has been recorded.
            return GetCount(session) >= countThreshold;
        }

        /// <summary>
        /// Fills the ReachPOI template by plain text replacement; a placeholder the template lacks
        /// is simply skipped. The count is recomputed here rather than taken from Evaluate, so the
        /// text can show a count above the threshold once the condition is met.
        /// </summary>
        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            // None shows the generic any-ship text, which matches the summed count from GetCount.
            string playerShip = shipId == TetraPlayerShipId.None ?
                locale.GetString(GameData.playerShipLocaleAny) :
                locale.GetString(GameData.playerShipLocale[shipId]);

            return locale.GetString("ShipUnlock/ReachPOI")
                    .Replace("{count}", GetCount(session).ToString())
                    .Replace("{threshold}", countThreshold.ToString())
                    .Replace("{playerShip}", playerShip)
                    .Replace("{POI}", locale.GetString(GameData.poiLocale[encounterType]));
        }
    }

    /// <summary>
    /// Same shape as NumEncountersReached but reads the separate survived table, so the two can
    /// report different counts for the same ship and encounter type.
    /// </summary>
    public sealed class NumEncountersSurvived : ShipUnlockPredicate {
        readonly TetraPlayerShipId shipId;
        readonly EncounterType encounterType;
        readonly int countThreshold;

        public NumEncountersSurvived(TetraPlayerShipId shipId, EncounterType encounterType, int countThreshold) {
            this.shipId = shipId;
            this.encounterType = encounterType;
            this.countThreshold = countThreshold;
        }

        /// <summary>
        /// Reads one ship's cell or, for None, sums across ships, exactly as in the reached
        /// predicate.
        /// </summary>
        int GetCount(GameDataSession session) {
            if (shipId != TetraPlayerShipId.None) {
                return session.ShipUnlockData.numEncountersSurvived[shipId][encounterType];
            } else {
                int count = 0;
                foreach (Dictionary<EncounterType, int> numEncountersDict in session.ShipUnlockData.numEncountersSurvived.Values) {
                    count += numEncountersDict[encounterType];
                }
                return count;
            }
        }

        public override bool Evaluate(GameDataSession session) {
            return GetCount(session) >= countThreshold;
        }

        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            string playerShip = shipId == TetraPlayerShipId.None ?
                locale.GetString(GameData.playerShipLocaleAny) :
                locale.GetString(GameData.playerShipLocale[shipId]);

            // SurvivePOI takes the same four placeholders as ReachPOI.
            return locale.GetString("ShipUnlock/SurvivePOI")
                    .Replace("{count}", GetCount(session).ToString())
                    .Replace("{threshold}", countThreshold.ToString())
                    .Replace("{playerShip}", playerShip)
                    .Replace("{POI}", locale.GetString(GameData.poiLocale[encounterType]));
        }
    }

    /// <summary>
    /// Met when enough ships of a faction were sunk; both the ship and the faction can act as
    /// wildcards.
    /// </summary>
    public sealed class NumShipsSunk : ShipUnlockPredicate {
        readonly TetraPlayerShipId shipId;
        readonly EncounterFaction encounterFaction;
        readonly int countThreshold;

        public NumShipsSunk(TetraPlayerShipId shipId, EncounterFaction encounterFaction, int countThreshold) {
            this.shipId = shipId;
            this.encounterFaction = encounterFaction;
            this.countThreshold = countThreshold;
        }

        /// <summary>
        /// Both wildcards work only in the all-ships branch: None as ship sums over ships, and
        /// inside that a None faction sums every faction. Example: A sank 1 of faction X and 2 of
        /// Y, B sank 4 of X; None/X gives 5 and None/None gives 7. A specific ship with faction
        /// None reads the None key directly instead of summing.
        /// </summary>
        int GetCount(GameDataSession session) {
            if (shipId != TetraPlayerShipId.None) {
                return session.ShipUnlockData.numShipsSunk[shipId][encounterFaction];
            } else {
                int count = 0;
                foreach (Dictionary<EncounterFaction, int> numSunkDict in session.ShipUnlockData.numShipsSunk.Values) {
                    if (encounterFaction != EncounterFaction.None) {
                        count += numSunkDict[encounterFaction];
                    } else {
                        foreach (int numSunk in numSunkDict.Values) {
                            count += numSunk;
                        }
                    }
                }
                return count;
            }
        }

        public override bool Evaluate(GameDataSession session) {
            return GetCount(session) >= countThreshold;
        }

        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            string playerShip = shipId == TetraPlayerShipId.None ?
                locale.GetString(GameData.playerShipLocaleAny) :
                locale.GetString(GameData.playerShipLocale[shipId]);

            // Faction None shows the generic any-faction text, matching the summed count.
            string aiFaction = encounterFaction == EncounterFaction.None ?
                locale.GetString(GameData.factionLocaleAny) :
                locale.GetString(GameData.factionLocale[encounterFaction]);

            return locale.GetString("ShipUnlock/SinkShip")
                    .Replace("{count}", GetCount(session).ToString())
                    .Replace("{threshold}", countThreshold.ToString())
                    .Replace("{playerShip}", playerShip)
                    .Replace("{aiFaction}", aiFaction);
        }
    }

    /// <summary>
    /// Counts purchases of one cargo type against a threshold, per ship or summed over all ships
    /// when shipId is None.
    /// </summary>
    public sealed class NumCargoPurchased : ShipUnlockPredicate {
        readonly TetraPlayerShipId shipId;
        readonly Inventory.CargoType cargoType;
        readonly int countThreshold;

        public NumCargoPurchased(TetraPlayerShipId shipId, Inventory.CargoType cargoType, int countThreshold) {
            this.shipId = shipId;
            this.cargoType = cargoType;
            this.countThreshold = countThreshold;
        }

        int GetCount(GameDataSession session) {
            if (shipId != TetraPlayerShipId.None) {
                return session.ShipUnlockData.numCargoPurchased[shipId][cargoType];
            } else {
                int count = 0;
                foreach (Dictionary<Inventory.CargoType, int> numCargoDict in session.ShipUnlockData.numCargoPurchased.Values) {
                    count += numCargoDict[cargoType];
                }
                return count;
            }
        }

        public override bool Evaluate(GameDataSession session) {
            return GetCount(session) >= countThreshold;
        }

        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            string playerShip = shipId == TetraPlayerShipId.None ?
                locale.GetString(GameData.playerShipLocaleAny) :
                locale.GetString(GameData.playerShipLocale[shipId]);

            // The cargo name lookup casts CargoType to InventoryType, reusing the same numeric
            // value as an inventory key, so inventoryLocale must hold an entry at that value.
            return locale.GetString("ShipUnlock/PurchaseCargo")
                    .Replace("{count}", GetCount(session).ToString())
                    .Replace("{threshold}", countThreshold.ToString())
                    .Replace("{playerShip}", playerShip)
                    .Replace("{cargo}", locale.GetString(Inventory.inventoryLocale[(Inventory.InventoryType)cargoType]));
        }
    }

    /// <summary>
    /// Same as NumCargoPurchased but reads the running stolen totals instead of purchases.
    /// </summary>
    public sealed class NumCargoStolen : ShipUnlockPredicate {
        readonly TetraPlayerShipId shipId;
        readonly Inventory.CargoType cargoType;
        readonly int countThreshold;

        public NumCargoStolen(TetraPlayerShipId shipId, Inventory.CargoType cargoType, int countThreshold) {
            this.shipId = shipId;
            this.cargoType = cargoType;
            this.countThreshold = countThreshold;
        }

        int GetCount(GameDataSession session) {
            if (shipId != TetraPlayerShipId.None) {
                return session.ShipUnlockData.numCargoStolen[shipId][cargoType];
            } else {
                int count = 0;
                foreach (Dictionary<Inventory.CargoType, int> numCargoDict in session.ShipUnlockData.numCargoStolen.Values) {
                    count += numCargoDict[cargoType];
                }
                return count;
            }
        }

        public override bool Evaluate(GameDataSession session) {
            return GetCount(session) >= countThreshold;
        }

        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            string playerShip = shipId == TetraPlayerShipId.None ?
                locale.GetString(GameData.playerShipLocaleAny) :
                locale.GetString(GameData.playerShipLocale[shipId]);

            return locale.GetString("ShipUnlock/StealCargo")
                    .Replace("{count}", GetCount(session).ToString())
                    .Replace("{threshold}", countThreshold.ToString())
                    .Replace("{playerShip}", playerShip)
                    .Replace("{cargo}", locale.GetString(Inventory.inventoryLocale[(Inventory.InventoryType)cargoType]));
        }
    }

    /// <summary>
    /// Takes no ship: it is met when any single ship's best value in numCargoStolenMax reaches the
    /// threshold.
    /// </summary>
    public sealed class NumCargoStolenWithoutDying : ShipUnlockPredicate {
        readonly Inventory.CargoType cargoType;
        readonly int countThreshold;

        public NumCargoStolenWithoutDying(Inventory.CargoType cargoType, int countThreshold) {
            this.cargoType = cargoType;
            this.countThreshold = countThreshold;
        }

        /// <summary>
        /// Takes the maximum, not the sum, so progress on different ships does not add up. Example:
        /// A at 4 and B at 7 give 7, so a threshold of 10 stays unmet even though 4 + 7 = 11.
        /// Starting from 0 keeps the result at 0 when every value is zero.
        /// </summary>
        int GetCount(GameDataSession session) {
            int count = 0;
            // take max over any ship
            foreach (Dictionary<Inventory.CargoType, int> numCargoDict in session.ShipUnlockData.numCargoStolenMax.Values) {
                count = Mathf.Max(count, numCargoDict[cargoType]);
            }
            return count;
        }

        public override bool Evaluate(GameDataSession session) {
            return GetCount(session) >= countThreshold;
        }

        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            return locale.GetString("ShipUnlock/StealCargoWithoutDying")
                    .Replace("{count}", GetCount(session).ToString())
                    .Replace("{threshold}", countThreshold.ToString())
                    .Replace("{cargo}", locale.GetString(Inventory.inventoryLocale[(Inventory.InventoryType)cargoType]));
        }
    }

    /// <summary>
    /// Met when a single recorded inventory configuration for the ship contains every required
    /// inventory type; items spread across several configurations do not satisfy it.
    /// </summary>
    public sealed class EquippedInventory : ShipUnlockPredicate {
        readonly TetraPlayerShipId shipId;
        readonly Inventory.InventoryType[] equippedRequirement;

        /// <summary>
        /// params lets callers list the required types inline; the array is kept as passed.
        /// </summary>
        public EquippedInventory(TetraPlayerShipId shipId, params Inventory.InventoryType[] equippedRequirement) {
            this.shipId = shipId;
            this.equippedRequirement = equippedRequirement;
        }

        /// <summary>
        /// Any over configurations, All over requirements: an empty config list gives false, an
        /// empty requirement gives true as soon as one configuration exists, and a type listed
        /// twice still needs only one occurrence because Contains checks presence only.
        /// </summary>
        public override bool Evaluate(GameDataSession session) {
            List<Inventory.InventoryType[]> inventoryConfigs = session.ShipUnlockData.inventoryConfigs[shipId];
            return inventoryConfigs.Any(inventoryConfig =>
                equippedRequirement.All(inventoryType =>
                    inventoryConfig.Contains(inventoryType)));
        }

        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            // Builds a natural-language list: nothing before the first item, a localized "and"
            // before the last, commas elsewhere. Example: [A, B, C] becomes "A, B and C", [A, B]
            // becomes "A and B", and [A] stays "A".
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            for (int i = 0, length = equippedRequirement.Length; i < length; ++i) {
                Inventory.InventoryType inventoryType = equippedRequirement[i];
                // The first item gets no separator, hence the empty branch.
                if (i == 0) {

                } else if (i == length - 1) {
                    builder.Append(" " + Singleton<Locale>.Instance.GetString("Inventory/and") + " ");
                } else {
                    builder.Append(", ");
                }
                builder.Append(locale.GetString(Inventory.inventoryLocale[inventoryType]));
            }

            // This template has no count placeholder; progress is shown only as the list of
            // required items.
            return locale.GetString("ShipUnlock/EquipInventory")
                    .Replace("{playerShip}", locale.GetString(GameData.playerShipLocale[shipId]))
                    .Replace("{inventoryList}", builder.ToString());
        }
    }

    /// <summary>
    /// Compares the ship's recorded maximum count of one main item type with a threshold.
    /// </summary>
    public sealed class NumEquippedInventoryWithShip : ShipUnlockPredicate {
        readonly TetraPlayerShipId shipId;
        readonly Inventory.MainType inventoryMainType;
        readonly int countThreshold;

        public NumEquippedInventoryWithShip(TetraPlayerShipId shipId, Inventory.MainType inventoryMainType, int countThreshold) {
            this.shipId = shipId;
            this.inventoryMainType = inventoryMainType;
            this.countThreshold = countThreshold;
        }

        /// <summary>
        /// The loop adds only the entry whose key equals inventoryMainType, so at most one value is
        /// added; the result equals a single lookup, except that a missing key yields 0 instead of
        /// an exception.
        /// </summary>
        int GetCount(GameDataSession session) {
            int count = 0;
            Dictionary<Inventory.MainType, int> numEquippedDict = session.ShipUnlockData.numInventoryEquippedMax[shipId];
            foreach (KeyValuePair<Inventory.MainType, int> entryPair in numEquippedDict) {
                if (entryPair.Key == inventoryMainType) {
                    count += entryPair.Value;
                }
            }
            return count;
        }

        public override bool Evaluate(GameDataSession session) {
            return GetCount(session) >= countThreshold;
        }

        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            // The placeholder is named playerShipClass but is filled with the ship's own name from
            // playerShipLocale.
            return locale.GetString("ShipUnlock/EquipInventoryMax")
                    .Replace("{count}", GetCount(session).ToString())
                    .Replace("{threshold}", countThreshold.ToString())
                    .Replace("{playerShipClass}", locale.GetString(GameData.playerShipLocale[shipId]))
                    .Replace("{inventoryMainType}", locale.GetString(Inventory.inventoryMainTypeLocale[inventoryMainType]));
        }
    }

    /// <summary>
    /// Met when the ship's recorded maximum repair value exceeds a fractional threshold.
    /// </summary>
    public sealed class ShipRepairHp : ShipUnlockPredicate {
        readonly TetraPlayerShipId shipId;
        readonly float shipRepairHpThreshold;

        public ShipRepairHp(TetraPlayerShipId shipId, float shipRepairHpThreshold) {
            this.shipId = shipId;
            this.shipRepairHpThreshold = shipRepairHpThreshold;
        }

        /// <summary>
        /// Uses strict &gt;, unlike the &gt;= of the count predicates, so reaching exactly the
        /// threshold does not unlock. Example: with threshold 0.5 a recorded 0.5 fails and 0.51
        /// passes.
        /// </summary>
        public override bool Evaluate(GameDataSession session) {
            return session.ShipUnlockData.shipRepairHpMax[shipId] > shipRepairHpThreshold;
        }

        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            // P0 formats the fraction as a whole percentage, so 0.5 is shown as 50 percent, with
            // the percent sign placed according to the current culture.
            return locale.GetString("ShipUnlock/ShipRepairHp")
                    .Replace("{playerShip}", locale.GetString(GameData.playerShipLocale[shipId]))
                    .Replace("{shipRepairHpThreshold}", string.Format("{0:P0}", shipRepairHpThreshold));
        }
    }

    /// <summary>
    /// Single-ship check on numMapsTravelledMax; there is no None aggregation, so shipId is used
    /// directly as a key.
    /// </summary>
    public sealed class NumMapsTravelled : ShipUnlockPredicate {
        readonly TetraPlayerShipId shipId;
        readonly int countThreshold;

        public NumMapsTravelled(TetraPlayerShipId shipId, int countThreshold) {
            this.shipId = shipId;
            this.countThreshold = countThreshold;
        }

        int GetCount(GameDataSession session) {
            return session.ShipUnlockData.numMapsTravelledMax[shipId];
        }

        public override bool Evaluate(GameDataSession session) {
            return GetCount(session) >= countThreshold;
        }

        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            return locale.GetString("ShipUnlock/TravelMaps")
                    .Replace("{count}", GetCount(session).ToString())
                    .Replace("{threshold}", countThreshold.ToString())
                    .Replace("{playerShip}", locale.GetString(GameData.playerShipLocale[shipId]));
        }
    }

    /// <summary>
    /// Ship-independent check on the per-ship maxima of maps travelled since an encounter type.
    /// </summary>
    public sealed class NumMapsTravelledSinceEncounter : ShipUnlockPredicate {
        readonly EncounterType encounterType;
        readonly int countThreshold;

        public NumMapsTravelledSinceEncounter(EncounterType encounterType, int countThreshold) {
            this.encounterType = encounterType;
            this.countThreshold = countThreshold;
        }

        /// <summary>
        /// Adds the per-ship maxima together. Example: A's best is 3 and B's is 5, giving 8, which
        /// meets a threshold of 6 that neither ship reached alone; NumCargoStolenWithoutDying takes
        /// the max instead.
        /// </summary>
        int GetCount(GameDataSession session) {
            int count = 0;
            foreach (Dictionary<EncounterType, int> numMapsTravelledSinceEncounterDict in session.ShipUnlockData.numMapsTravelledSinceEncounterMax.Values) {
                count += numMapsTravelledSinceEncounterDict[encounterType];
            }
            return count;
        }

        public override bool Evaluate(GameDataSession session) {
            return GetCount(session) >= countThreshold;
        }

        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            return locale.GetString("ShipUnlock/TravelMapsSinceEncounter")
                    .Replace("{count}", GetCount(session).ToString())
                    .Replace("{threshold}", countThreshold.ToString())
                    .Replace("{POI}", locale.GetString(GameData.poiLocale[encounterType]));
        }
    }

    /// <summary>
    /// Keyed by ship class rather than ship id, so progress is pooled across every ship whose data
    /// lists that class.
    /// </summary>
    public sealed class NumBattlesWon : ShipUnlockPredicate {
        readonly TetraPlayerShipClass shipClass;
        readonly int countThreshold;

        public NumBattlesWon(TetraPlayerShipClass shipClass, int countThreshold) {
            this.shipClass = shipClass;
            this.countThreshold = countThreshold;
        }

        /// <summary>
        /// Looks up each ship's class through GameData.PlayerShips and adds its numBattlesMax when
        /// the class matches. Example: two ships of the class at 2 and 3 plus one of another class
        /// at 9 give 5.
        /// </summary>
        int GetCount(GameDataSession session) {
            int count = 0;
            foreach (KeyValuePair<TetraPlayerShipId, int> entryPair in session.ShipUnlockData.numBattlesMax) {
                TetraPlayerShipData data = GameData.PlayerShips[entryPair.Key];
                if (data.shipClass == shipClass) {
                    count += entryPair.Value;
                }
            }
            return count;
        }

        public override bool Evaluate(GameDataSession session) {
            return GetCount(session) >= countThreshold;
        }

        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            // Names the class from playerShipClassLocale, since no single ship is involved.
            return locale.GetString("ShipUnlock/WinBattles")
                    .Replace("{count}", GetCount(session).ToString())
                    .Replace("{threshold}", countThreshold.ToString())
                    .Replace("{playerShipClass}", locale.GetString(GameData.playerShipClassLocale[shipClass]));
        }
    }

    /// <summary>
    /// An upper-bound condition: met when the smallest value recorded across ships is at or below
    /// countThreshold.
    /// </summary>
    public sealed class NumCannonsFiredInBattlesWon : ShipUnlockPredicate {
        readonly int countThreshold;

        public NumCannonsFiredInBattlesWon(int countThreshold) {
            this.countThreshold = countThreshold;
        }

        /// <summary>
        /// Minimum over ships, starting from int.MaxValue like the stored sentinel, so if no entry
        /// was lowered the result stays int.MaxValue and Evaluate is false for any smaller
        /// threshold. Example: A at 12 and B at 7 give 7.
        /// </summary>
        int GetCount(GameDataSession session) {
            int count = int.MaxValue;
            // look for min over any ship
            foreach (int numCannonsFiredInBattlesWon in session.ShipUnlockData.numCannonsFiredInBattlesWonMin.Values) {
                count = Mathf.Min(count, numCannonsFiredInBattlesWon);
            }
            return count;
        }

        public override bool Evaluate(GameDataSession session) {
            // <= reverses the usual direction because a lower count is what qualifies here.
            return GetCount(session) <= countThreshold;
        }

        /// <summary>
        /// Shows only the threshold; the current minimum is never put into the text, so the
        /// int.MaxValue sentinel cannot appear.
        /// </summary>
        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            return locale.GetString("ShipUnlock/WinBattleWithCannonsFired")
                    .Replace("{threshold}", countThreshold.ToString());
        }
    }

    /// <summary>
    /// Met once any ship has a positive kraken count; there is no threshold to configure.
    /// </summary>
    public sealed class SummonKraken : ShipUnlockPredicate {
        public SummonKraken() {
        }

        public override bool Evaluate(GameDataSession session) {
            // Returns on the first positive entry; an empty table or all zeros gives false, and
            // only values above 0 count.
            foreach (int numKrakenSummoned in session.ShipUnlockData.numKrakenSummoned.Values) {
                if (numKrakenSummoned > 0) {
                    return true;
                }
            }
            return false;
        }

        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            return locale.GetString("ShipUnlock/SummonKraken");
        }
    }

    /// <summary>
    /// Compares one ship's recorded maximum crew size with the threshold; there is no None
    /// aggregation.
    /// </summary>
    public sealed class NumCrewSimultaneously : ShipUnlockPredicate {
        readonly TetraPlayerShipId shipId;
        readonly int countThreshold;

        public NumCrewSimultaneously(TetraPlayerShipId shipId, int countThreshold) {
            this.shipId = shipId;
            this.countThreshold = countThreshold;
        }

        int GetCount(GameDataSession session) {
            return session.ShipUnlockData.numCrewMax[shipId];
        }

        public override bool Evaluate(GameDataSession session) {
            return GetCount(session) >= countThreshold;
        }

        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            return locale.GetString("ShipUnlock/NumCrewSimultaneously")
                    .Replace("{count}", GetCount(session).ToString())
                    .Replace("{threshold}", countThreshold.ToString())
                    .Replace("{playerShip}", locale.GetString(GameData.playerShipLocale[shipId]));
        }
    }

    /// <summary>
    /// Reads its state through a session method instead of a ShipUnlockData table, and takes no
    /// configuration.
    /// </summary>
    public sealed class DefeatedGhostShipWithKraken : ShipUnlockPredicate {
        public DefeatedGhostShipWithKraken() {
        }

        public override bool Evaluate(GameDataSession session) {
            return session.HasDefeatedGhostShipWithKraken();
        }

        public override string CalcUnlockString(GameDataSession session) {
            Locale locale = EvbeDex.Singleton<Locale>.Instance;

            // Picks between a locked and an unlocked text by calling Evaluate, so the message
            // follows the session's current state instead of showing progress.
            if (Evaluate(session)) {
                return locale.GetString("ShipUnlock/HasDefeatedGhostShipWithKraken/Unlocked");
            } else {
                return locale.GetString("ShipUnlock/HasDefeatedGhostShipWithKraken/Locked");
            }
        }
    }
}
