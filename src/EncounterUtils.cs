/*
 * Picks ships, encounters and loot for a run from the GameParameters tables, and fills localized
 * encounter text with random names. RandomizeShip and RandomizeEncounter pass each table row to a
 * weighted pick through a lambda that returns 0 for rows failing the faction, map-progress or map
 * filters and the row's weight otherwise. RandomizeLoot builds a GameStateDelta from a loot table
 * entry, reading per-cargo fields by name through reflection, then rolls crew, cannons, spells and
 * repairs and may swap a spell for an unseen one. RandomizePortOffers adds map-gated swaps on top,
 * and FormatString replaces {Tag} placeholders.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public static class EncounterUtils
{
    /// <summary>
    /// Matches the text between a pair of braces without the braces, lazily, so "{A} and {B}"
    /// yields "A" and "B" rather than one match spanning both.
    /// </summary>
    private static readonly Regex textFormatPattern = new Regex(@"(?<={).*?(?=})");
    /// <summary>
    /// Maps on which only rows tagged with that exact map may appear; see the map filters in
    /// RandomizeShip and RandomizeEncounter.
    /// </summary>
    private static readonly HashSet<TetraMapType> SPECIAL_MAPS = new HashSet<TetraMapType>
    {
        TetraMapType.Tutorial,
        TetraMapType.TradersHaven,
        TetraMapType.PiratesCove,
    };

//===========================================

    public static GameParameters.ShipTable.ShipTableEntry CalcShipTableEntryFromType(TetraAiShipType shipType)
    {
        // Linear scan returning the first row whose shipType matches; with no match it logs an
        // error and returns null, so callers must handle null.
        for (var i = 0; i < GameParameters.ShipTable.ships.Length; ++i)
        {
            var shipEntry = GameParameters.ShipTable.ships[i];
            if (shipEntry.shipType != shipType)
                continue;

            return shipEntry;
        }

        Debug.LogErrorFormat("[EncounterUtils::CalcShipTableEntryFromType] Couldn't find valid ShipTableEntry for '{0}'", shipType);
        return null;
    }

    public static GameParameters.ShipTable.ShipTableEntry RandomizeShip(TetraMath.Random rng, TetraMapType mapType, EncounterFaction encounterFaction)
    {
        // A row that fails any filter below gets weight 0 and so contributes nothing to the pick.
        var ship = rng.PickRandomWeighted(GameParameters.ShipTable.ships, s =>
        {
            if (s.encounterFaction != encounterFaction)
                return 0;

            // A bound of 0 switches that side off; with spawnMapIndexMin 3 and NumMapsPassed 2 the
            // row is out, and with spawnMapIndexMax 5 it drops out once NumMapsPassed reaches 6.
            if (s.spawnMapIndexMin > 0 && s.spawnMapIndexMin > GameData.session.NumMapsPassed)
                return 0;

            if (s.spawnMapIndexMax > 0 && s.spawnMapIndexMax < GameData.session.NumMapsPassed)
                return 0;

            // On a special map only rows tagged with that very map pass, which shuts out
            // map-agnostic rows (mapType Invalid) there; on other maps the next check keeps
            // map-tagged rows to their own map.
            if (SPECIAL_MAPS.Contains(mapType) && mapType != s.mapType)
                return 0;

            if (s.mapType != TetraMapType.Invalid && mapType != s.mapType)
                return 0;

            return s.spawnWeight;
        });

        // The error is logged but null is still returned to the caller.
        if (ship == null)
            Debug.LogErrorFormat("[EncounterUtils::RandomizeShip] Couldn't find a valid ship for faction '{0}'", encounterFaction);

        return ship;
    }
    
    public static GameParameters.EncounterData.EncounterDataEntry RandomizeEncounter(
        TetraMath.Random rng,
        TetraMapType mapType,
        EncounterType encounterType,
        EncounterFaction encounterFaction, 
        bool playerHasMetShip
    )
    {
        // Port counts as a point of interest alongside the types in
        // GameData.encounterTypePoiArray; POI requests draw only POI rows, and other requests only
        // non-POI rows.
        var isPoi = encounterType == EncounterType.Port || GameData.encounterTypePoiArray.Contains(encounterType);
        var encounter = rng.PickRandomWeighted(GameParameters.EncounterData.encounters, e =>
        {
            if (!e.isActiveRelease)
                return 0;

            if (isPoi != e.isPOI)
                return 0;

            if (encounterFaction != e.encounterFaction)
                return 0;

            // Once the player has met a ship of a real faction, only ShipIgnore and ShipAttack
            // rows remain for it.
            if (encounterFaction != EncounterFaction.Invalid && playerHasMetShip && e.encounterType != EncounterType.ShipIgnore && e.encounterType != EncounterType.ShipAttack)
                return 0;

            // For POI requests the type must match exactly; for non-POI requests the requested
            // encounter type plays no part in the filter.
            if (isPoi && encounterType != e.encounterType)
                return 0;

            // Same map rules as in RandomizeShip.
            if (SPECIAL_MAPS.Contains(mapType) && mapType != e.mapType)
                return 0;

            if (e.mapType != TetraMapType.Invalid && mapType != e.mapType)
                return 0;

            return e.weight;
        });

        if (encounter == null)
        {
            Debug.LogErrorFormat("[EncounterUtils::RandomizeEncounter] Couldn't find a valid encounter for faction '{0}' :: encounterType '{1}'", encounterFaction, encounterType);
        }

        return encounter;
    }

    public static GameParameters.EncounterData.EncounterDataEntry RandomizeShipEncounter(TetraMath.Random rng, TetraMapType mapType, EncounterFaction encounterFaction, bool playerHasMetShip)
    {
        // Passes EncounterType.Invalid as the type; for a non-POI request the faction and met-ship
        // flag do the filtering.
        return RandomizeEncounter(rng, mapType, EncounterType.Invalid, encounterFaction, playerHasMetShip);
    }

    public static GameParameters.EncounterData.EncounterDataEntry RandomizeNonShipEncounter(TetraMath.Random rng, TetraMapType mapType, EncounterType encounterType)
    {
        // Passes EncounterFaction.Invalid, so only rows whose faction is Invalid pass the faction
        // check, and the met-ship rule never applies.
        return RandomizeEncounter(rng, mapType, encounterType, EncounterFaction.Invalid, false);
    }

    public static GameStateDelta RandomizeLoot(GameDataSession session, TetraMath.Random rng, GameParameters.LootTable.LootTableEntry lootTable)
    {
        var delta = new GameStateDelta();

        var lootTableType = lootTable.GetType();
        // Each cargo type needs three fields named from its enum value, e.g. Food needs PFood,
        // deltaFoodMin and deltaFoodMax; a type missing any of them is skipped without a log.
        for (var i = 0; i < Inventory.cargoTypeArray.Length; ++i)
        {
            var cargoType = Inventory.cargoTypeArray[i];
            if (cargoType == Inventory.CargoType.Invalid)
                continue;

            var cargoTypeStr = cargoType.ToString();
            var pField = lootTableType.GetField(string.Format("P{0}", cargoTypeStr));
            var deltaMinField = lootTableType.GetField(string.Format("delta{0}Min", cargoTypeStr));
            var deltaMaxField = lootTableType.GetField(string.Format("delta{0}Max", cargoTypeStr));
            if (pField == null || deltaMinField == null || deltaMaxField == null)
                continue;

            // The unboxing casts need these fields to be declared float; any other field type
            // throws an InvalidCastException.
            var pValue = (float)pField.GetValue(lootTable);
            // The cargo is kept when the roll is at most p, so p of 0.25 passes on a roll of 0.2
            // and fails on 0.3.
            if (rng.Rand01() > pValue)
                continue;

            int deltaAmount;
            var deltaMinValue = (int)(float)deltaMinField.GetValue(lootTable);
            var deltaMaxValue = (int)(float)deltaMaxField.GetValue(lootTable);
                // Min and max are truncated to int and max is passed as one more, so deltaFoodMin
                // 2.7 and deltaFoodMax 5.9 give RandRange(2, 6).
                deltaAmount = rng.RandRange(deltaMinValue, 1 + deltaMaxValue);

            TetraModifier.ModifierType modifierType;
            // Cargo types without a modifier mapping are logged and left out of the delta even
            // after passing their roll.
            if (!GameData.cargoMulModifierType.TryGetValue(cargoType, out modifierType))
            {
                Debug.LogErrorFormat("[EncounterUtils::RandomizeLoot] unhandled cargoType '{0}'", cargoType);
                continue;
            }

            // The rolled amount goes through session.CalcModiferMul with this cargo's modifier
            // type, and the result is cast to int before it is stored.
            deltaAmount = (int)session.CalcModiferMul(deltaAmount, modifierType);
            delta.inventoryAmount[cargoType] = deltaAmount;
        }

        if (rng.Rand01() < lootTable.PCrew)
        {
            // Crew count comes from the truncated min and max with max passed as one more, as for
            // cargo; each member is a fresh random crew table entry.
            var numCrewMembers = rng.RandRange((int)lootTable.deltaCrewMin, 1 + (int) lootTable.deltaCrewMax);
            for (var i = 0; i < numCrewMembers; ++i)
            {
                delta.AddCrewMember(GameData.CreateRandomCrewTableEntry(false));
            }
        }

        if (rng.Rand01() < lootTable.PSpecialWeapon)
        {
            // Sum of all cannon weights, used as the range of the roll below.
            var maxCannonWeight = 0;
            for (int i = 0; i < GameParameters.CannonTable.cannons.Length; i++)
            {
                maxCannonWeight +=  GameParameters.CannonTable.cannons[i].randomWeight ;
            }
            int numCannons = rng.RandRange((int)lootTable.deltaSWeaponMin, (int)lootTable.deltaSWeaponMax + 1);
            int numDupes = 0;
            List<int> hasCannon = new List<int>();
            for (var i = 0; i < numCannons; ++i)
            {
                // Walks the running weight sum and takes the first cannon whose sum reaches the
                // roll; weights 2, 3, 5 give sums 2, 5, 10, so a roll of 4 picks index 1. If no
                // sum reaches the roll, index 0 is used.
                int canRand = rng.RandRange(maxCannonWeight + 1);
                int canSum = 0;
                int theCan = 0;
                for (int j = 0; j < GameParameters.CannonTable.cannons.Length; j++)
                {
                    canSum += GameParameters.CannonTable.cannons[j].randomWeight;
                    if (canRand <= canSum)
                    {
                        theCan = j;
                        break;
                    }
                }

                Inventory.CannonType cannonType = GameParameters.CannonTable.cannons[theCan].ID;

                // A repeat draw of an index already taken decrements i so the slot is drawn again,
                // keeping each table index to one unit per loot roll.
                if (hasCannon.Contains(theCan))
                {
                    i--;
                    numDupes++;
                }
                else
                {

                    hasCannon.Add(theCan);
                    if (delta.inventoryAmount.ContainsKey(cannonType))
                        delta.inventoryAmount[cannonType]++;
                    else
                        delta.inventoryAmount.Add(cannonType, 1);
                }
            }
        }

        if (rng.Rand01() < lootTable.PMagicItem)
        {
            var maxSpellWeight = 0;
            for (int i = 0; i < GameParameters.SpellTable.spells.Length; i++)
            {
                maxSpellWeight += GameParameters.SpellTable.spells[i].randomWeight;
            }
            int numSpells = rng.RandRange((int)lootTable.deltaMagicItemMin, (int)lootTable.deltaMagicItemMax + 1);
            int numDupes = 0;
            List<int> hasSpell = new List<int>();
            for (var i = 0; i < numSpells; ++i)
            {
                
                // Same weighted walk and repeat-draw rule as the cannon block, over
                // SpellTable.spells.
                int spellRand = rng.RandRange(maxSpellWeight + 1);
                int spellSum = 0;
                int theSpell = 0;
                for (int j = 0; j < GameParameters .SpellTable.spells.Length; j++)
                {
                    spellSum += GameParameters.SpellTable.spells[j].randomWeight;
                    if (spellRand <= spellSum)
                    {
                        theSpell = j;
                        break;
                    }
                }
                if(hasSpell.Contains(theSpell))
                {
                    i--;
                    numDupes++;
                }
                else
                {
                    Inventory.VoodooType voodooType = GameParameters.SpellTable.spells[theSpell].ID;

                    

                    hasSpell.Add(theSpell);
                    // Marks the spell as seen on GameData.session, not on the session argument.
                    GameData.session.SetHasSeenVoodoo(voodooType);
                    if (delta.inventoryAmount.ContainsKey(voodooType))
                        delta.inventoryAmount[voodooType]++;
                    else
                        delta.inventoryAmount.Add(voodooType, 1);
                }
            }
        }

        if (rng.Rand01() < lootTable.PHasRepairs)
        {
        }

        if (rng.Rand01() < lootTable.pShipRepairHP)
        {
            // Repair amount is a random point between min and max, e.g. min 10, max 30 and a roll
            // of 0.25 give 15.
            delta.shipHealthAmount = Mathf.Lerp(lootTable.deltaShipRepairHPMin, lootTable.deltaShipRepairHPMax, rng.Rand01());
        }

        // If the given voodoo is unseen and its roll passes, swaps one unit of the first spell in
        // table order that the delta already holds (skipping FortunesFriend and CursedCompass) for
        // one unit of the given voodoo; with no such spell in the delta nothing is added.
        System.Action<Inventory.VoodooType, float> findRandomVoodoo = (voodooType, probability) =>
        {
            if (session.HasSeenVoodoo(voodooType))
                return;

            if (rng.Rand01() > probability)
                return;

            for (var i = 0; i < GameParameters.SpellTable.spells.Length; ++i)
            {
                var otherVoodooType = GameParameters.SpellTable.spells[i].ID;
                if (otherVoodooType == Inventory.VoodooType.FortunesFriend || otherVoodooType == Inventory.VoodooType.CursedCompass)
                    continue;
                else if (delta.inventoryAmount[otherVoodooType] <= 0)
                    continue;

                Debug.Log("[EncounterUtils::RandomizeLoot] Found " + otherVoodooType + " to switch out for " + voodooType);
                delta.inventoryAmount[otherVoodooType]--;
                delta.inventoryAmount[voodooType] = 1;
                GameData.session.SetHasSeenVoodoo(voodooType);
                break;
            }
        };

        // The three calls run in this order on the same delta, so each sees the swaps made by the
        // ones before it.
        findRandomVoodoo(Inventory.VoodooType.FortunesFriend, lootTable.pFortunesFriend);
        findRandomVoodoo(Inventory.VoodooType.MonsterMash, lootTable.pMonsterMash);
        findRandomVoodoo(Inventory.VoodooType.PlayerShipShield, lootTable.pShield);

        return delta;
    }

    public static GameStateDelta RandomizePortOffers(GameDataSession session, TetraMath.Random rng, GameParameters.LootTable.LootTableEntry lootTable)
    {
        // Port offers start from a normal loot roll, and the swaps below act on that result.
        var offers = RandomizeLoot(session, rng, lootTable);
        // Same swap as findRandomVoodoo in RandomizeLoot, but gated on the current map index
        // instead of a random roll.
        System.Action<Inventory.VoodooType, int> findSetVoodooOnPort = (voodooType, portOnLastMapForThisVoodoo) =>
        {
            if (session.MapState.currentMapIndex != portOnLastMapForThisVoodoo)
                return;

            if (session.HasSeenVoodoo(voodooType))
                return;

            for (var i = 0; i < GameParameters.SpellTable.spells.Length; ++i)
            {
                var otherVoodooType = GameParameters.SpellTable.spells[i].ID;
                if (otherVoodooType == Inventory.VoodooType.FortunesFriend || otherVoodooType == Inventory.VoodooType.CursedCompass)
                    continue;
                else if (offers.inventoryAmount[otherVoodooType] <= 0)
                    continue;

                Debug.Log("[EncounterUtils::RandomizePortOffers] Found " + otherVoodooType + " to switch out for " + voodooType);
                offers.inventoryAmount[otherVoodooType]--;
                offers.inventoryAmount[voodooType] = 1;
                GameData.session.SetHasSeenVoodoo(voodooType);
                break;
            }
        };

        // FortunesFriend is forced onto the map just before TradersHaven's index and the shield
        // onto mapIndexCatchShieldSpawn, each only if still unseen and another spell is on offer
        // to swap out.
        findSetVoodooOnPort(Inventory.VoodooType.FortunesFriend, GameParameters.TweakData.mapIndexTradersHaven - 1);
        findSetVoodooOnPort(Inventory.VoodooType.PlayerShipShield, GameParameters.TweakData.mapIndexCatchShieldSpawn);

        return offers;
    }

//===========================================

    private static string ApplyColor(string str)
    {
        // Wraps text in a Unity rich-text color tag so filled-in names stand out.
        return "<color=#35566f>" + str + "</color>";
    }

    public static string FormatString(TetraMath.Random rng, int encounterId, EncounterFaction encounterFaction, TetraAiShipType shipType, string str)
    {
        var localeInstance = EvbeDex.Singleton<EvbeDex.Locale>.Instance;

        string localizedStr;
        // On a failed lookup the raw key is returned unchanged and no placeholders are filled.
        if (!localeInstance.TryGetString(str, out localizedStr))
        {
            Debug.LogErrorFormat("[EncounterUtils::FormatString] encounter '{0}' failed localizing string '{1}'", encounterId, str);
            return str;
        }

        // Matches are taken from the localized text once, before any replacement, so inserted
        // names are never scanned for tags.
        var matches = textFormatPattern.Matches(localizedStr);
        for (var i = 0; i < matches.Count; ++i)
        {
            RandomNames.TextNameTags nameTag;
            // Brace contents that don't parse as a TextNameTags value stay in the text as they
            // are.
            if (TetraHelpers.EnumTryParse(matches[i].Value, out nameTag))
            {
                switch (nameTag)
                {
                    case RandomNames.TextNameTags.EncounterCaptainNameMale:
                    {
                        var captainName = RandomNames.GetCaptainName(rng, RandomNames.CaptainGender.Male, encounterFaction);
                        // Replace swaps every occurrence of the tag at once, so a tag used twice
                        // in one string shows the same name both times.
                        localizedStr = localizedStr.Replace("{" + nameTag +"}", ApplyColor(captainName));
                        break;
                    }
                    case RandomNames.TextNameTags.EncounterCaptainNameFemale:
                    {
                        var captainName = RandomNames.GetCaptainName(rng, RandomNames.CaptainGender.Female, encounterFaction);
                        localizedStr = localizedStr.Replace("{" + nameTag +"}", ApplyColor(captainName));
                        break;
                    }
                    case RandomNames.TextNameTags.EncounterShipName:
                    {
                        var shipName = RandomNames.GetShipName(rng, encounterFaction);
                        localizedStr = localizedStr.Replace("{" + nameTag +"}", ApplyColor(shipName));
                        break;
                    }
                    case RandomNames.TextNameTags.EncounterShipType:
                    {
                        // The ship type name is a locale key on the ship table entry and is
                        // localized before coloring.
                        var shipTableEntry = CalcShipTableEntryFromType(shipType);
                        localizedStr = localizedStr.Replace("{" + nameTag +"}", ApplyColor(localeInstance.GetString(shipTableEntry.shipTypeName)));
                        break;
                    }
                }
            }
        }
        return localizedStr;
    }
}
