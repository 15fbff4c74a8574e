/*
 * Builds a map instance from a prefab and places its ships and encounter markers. Create
 * instantiates the prefab, gathers its points, resolves entry and exit, and fills the encounter
 * lookup from an RNG seeded by the map hash. CreateNew then rolls ships into the TetraMapState
 * lists and spawns them, while CreateFromState spawns from lists already in the state; both run
 * after Create, and generation must precede spawning. SpawnPois finally puts an icon on each
 * encounter point not yet visited.
 */
using System.Collections.Generic;
using System.Linq;
using GameParameters;
using EvbeDex;
using UnityEngine;
using Random = UnityEngine.Random;

public sealed class TetraMapFactory : MonoBehaviour
{
    public TetraMapGeneratorSettings settings;

    /// <summary>
    /// Quadrants of the map's local XZ plane, in the clockwise order FindNavPoint cycles through.
    /// </summary>
    private enum Quadrant
    {
        NE,
        SE,
        SW,
        NW,
    }

    private static readonly Quadrant[] quadrantArray = TetraHelpers.EnumToArray<Quadrant>();

    private const EncounterFaction Civilian = EncounterFaction.Civilian;
    private const EncounterFaction Navy     = EncounterFaction.Navy;
    private const EncounterFaction Pirate   = EncounterFaction.Pirate;

    /// <summary>
    /// Ship counts per faction for ordinary maps; one preset is picked per map and each totals five
    /// or six ships.
    /// </summary>
    private static readonly Dictionary<EncounterFaction, int>[] numShipsPerFactionVariants =
    {
        new Dictionary<EncounterFaction, int>()
        {
            { EncounterFaction.Civilian, 1 },
            { EncounterFaction.Navy,     1 },
            { EncounterFaction.Pirate,   3 },
        },

        new Dictionary<EncounterFaction, int>()
        {
            { EncounterFaction.Civilian, 1 },
            { EncounterFaction.Navy,     3 },
            { EncounterFaction.Pirate,   1 },
        },

        new Dictionary<EncounterFaction, int>()
        {
            { EncounterFaction.Civilian, 1 },
            { EncounterFaction.Navy,     2 },
            { EncounterFaction.Pirate,   2 },
        },

        new Dictionary<EncounterFaction, int>()
        {
            { EncounterFaction.Civilian, 1 },
            { EncounterFaction.Navy,     2 },
            { EncounterFaction.Pirate,   3 },
        },

        new Dictionary<EncounterFaction, int>()
        {
            { EncounterFaction.Civilian, 1 },
            { EncounterFaction.Navy,     3 },
            { EncounterFaction.Pirate,   2 },
        },

        new Dictionary<EncounterFaction, int>()
        {
            { EncounterFaction.Civilian, 3 },
            { EncounterFaction.Navy,     1 },
            { EncounterFaction.Pirate,   1 },
        },

        new Dictionary<EncounterFaction, int>()
        {
            { EncounterFaction.Civilian, 2 },
            { EncounterFaction.Navy,     1 },
            { EncounterFaction.Pirate,   2 },
        },

        new Dictionary<EncounterFaction, int>()
        {
            { EncounterFaction.Civilian, 2 },
            { EncounterFaction.Navy,     2 },
            { EncounterFaction.Pirate,   2 },
        },

        new Dictionary<EncounterFaction, int>()
        {
            { EncounterFaction.Civilian, 3 },
            { EncounterFaction.Navy,     1 },
            { EncounterFaction.Pirate,   1 },
        },

        new Dictionary<EncounterFaction, int>()
        {
            { EncounterFaction.Civilian, 3 },
            { EncounterFaction.Navy,     2 },
            { EncounterFaction.Pirate,   1 },
        },

        new Dictionary<EncounterFaction, int>()
        {
            { EncounterFaction.Civilian, 3 },
            { EncounterFaction.Navy,     1 },
            { EncounterFaction.Pirate,   2 },
        },

        new Dictionary<EncounterFaction, int>()
        {
            { EncounterFaction.Civilian, 3 },
            { EncounterFaction.Navy,     0 },
            { EncounterFaction.Pirate,   2 },
        },

        new Dictionary<EncounterFaction, int>()
        {
            { EncounterFaction.Civilian, 4 },
            { EncounterFaction.Navy,     2 },
            { EncounterFaction.Pirate,   0 },
        },
    };

    /// <summary>
    /// Tutorial maps get no faction ships; a ghost ship or Orlogg can still come from the index
    /// checks.
    /// </summary>
    private static readonly Dictionary<EncounterFaction, int> numShipsPerFactionTutorial = new Dictionary<EncounterFaction, int>()
    {
        { EncounterFaction.Civilian, 0 },
        { EncounterFaction.Navy,     0 },
        { EncounterFaction.Pirate,   0 },
    };

    private static readonly Dictionary<EncounterFaction, int> numShipsPerFactionTradersHaven = new Dictionary<EncounterFaction, int>()
    {
        { EncounterFaction.Civilian, 4 },
        { EncounterFaction.Navy,     0 },
        { EncounterFaction.Pirate,   0 },
    };

    private static readonly Dictionary<EncounterFaction, int> numShipsPerFactionPiratesCove = new Dictionary<EncounterFaction, int>()
    {
        { EncounterFaction.Civilian, 0 },
        { EncounterFaction.Navy,     0 },
        { EncounterFaction.Pirate,   8 },
    };

    /// <summary>
    /// The ghost ship is eligible from its threshold index until the session records its defeat
    /// with the kraken, and Orlogg only after that defeat, so at most one of the two is eligible
    /// per map.
    /// </summary>
    private static bool MapShouldSpawnGhostShip(int currentMapIndex)
    {
        return      currentMapIndex >= GameParameters.TweakData.mapIndexMeetGhostShip
                && !GameData.session.HasDefeatedGhostShipWithKraken();
    }

    private static bool MapShouldSpawnOrlogg(int currentMapIndex)
    {
        return      currentMapIndex>= GameParameters.TweakData.mapIndexMeetOrlogg
                && GameData.session.HasDefeatedGhostShipWithKraken();
    }

    /// <summary>
    /// Maps where the ghost ship or Orlogg is eligible lose their exit in Create.
    /// </summary>
    private static bool MapShouldHaveExitNavPoint(int currentMapIndex)
    {
        return !MapShouldSpawnGhostShip(currentMapIndex)
            && !MapShouldSpawnOrlogg(currentMapIndex);
    }

    public void Destroy(TetraMapCache mapInstance)
    {
        Object.Destroy(mapInstance.map.gameObject);
    }

    /// <summary>
    /// Fresh map: generates ships into mapState, which only appends to its ship lists, then spawns
    /// from those lists.
    /// </summary>
    public TetraMapCache CreateNew(
        uint hash,
        GameObject prefab,
        Transform parent,
        TetraMapState mapState)
    {
        Debug.LogFormat("[TetraMapFactory::CreateNew] prefab name '{0}'", prefab.name);

        // Create runs first because ship generation needs navPoints and navPointEntry.
        TetraMapCache mapInstance = Create(hash, prefab, parent, MapShouldHaveExitNavPoint(mapState.currentMapIndex));

        GenerateAiShips(mapInstance, mapState);
        SpawnAiShips(mapInstance, mapState, mapInstance.map.transform);

        SpawnPois(mapInstance, mapState);

        return mapInstance;
    }

    /// <summary>
    /// Rebuilds a saved map: ships come from the stored mapState lists instead of being rolled
    /// again, and POI rolls restart from the same hash seed.
    /// </summary>
    public TetraMapCache CreateFromState(uint hash, GameObject prefab, Transform parent, TetraMapState mapState)
    {
        Debug.LogFormat("[TetraMapFactory::CreateFromState] prefab name '{0}'", prefab.name);

        TetraMapCache mapInstance = Create(hash, prefab, parent, MapShouldHaveExitNavPoint(mapState.currentMapIndex));

        SpawnAiShips(mapInstance, mapState, mapInstance.map.transform);

        SpawnPois(mapInstance, mapState);

        return mapInstance;
    }

    /// <summary>
    /// Sign of local X and Z picks the quadrant; zero counts as east or north, so (0, 0, -3) is SE.
    /// </summary>
    private Quadrant CalcQuadrant(TetraMapNavPoint navPoint)
    {
        if (navPoint.transform.localPosition.x < 0)
        {
            return navPoint.transform.localPosition.z < 0 ? Quadrant.SW : Quadrant.NW;
        }

        return navPoint.transform.localPosition.z < 0 ? Quadrant.SE : Quadrant.NE;
    }

    /// <summary>
    /// Rolls special and faction ships onto distinct free water points and records each ship, its
    /// point hash, a move-towards-player flag and a met flag in four parallel mapState lists.
    /// </summary>
    private void GenerateAiShips(TetraMapCache mapInstance, TetraMapState mapState)
    {
        var rng                = new TetraMath.Random();
        var mapType            = mapInstance.map.mapType;
        // Shuffles a copy, so mapInstance.navPoints keeps its order.
        var shuffledNavPoints  = TetraMath.Shuffle(rng, new List<TetraMapNavPoint>(mapInstance.navPoints));
        // Seeding with the entry point keeps ships off the entry point.
        var takenNavPoints     = new List<TetraMapNavPoint>(shuffledNavPoints.Count)
        {
            mapInstance.navPointEntry
        };
        // Random starting quadrant for the round robin below.
        var quadrantBegin      = (int)TetraMath.PickRandom(rng.Rand(), quadrantArray);

        Dictionary<EncounterFaction, int> numShipsPerFaction = null;
        switch (mapType) {

            case TetraMapType.Tutorial:
                numShipsPerFaction = numShipsPerFactionTutorial;
                break;
            case TetraMapType.TradersHaven:
                numShipsPerFaction = numShipsPerFactionTradersHaven;
                break;
            case TetraMapType.PiratesCove:
                numShipsPerFaction = numShipsPerFactionPiratesCove;
                break;
            default:
                numShipsPerFaction = TetraMath.PickRandom(rng.Rand(), numShipsPerFactionVariants);
                break;
        }

        // Round robin over quadrants: scans from quadrantBegin for the first shuffled, untaken
        // water point there, claims it and moves quadrantBegin one past its quadrant. Starting at
        // SE, a hit in SE makes the next search begin at SW; an empty SE falls through to SW, NW,
        // then NE. Returns null when no free water point remains anywhere.
        System.Func<TetraMapNavPoint> FindNavPoint = () =>
        {
            int quadrantCount = quadrantArray.Length;
            for (int i = 0; i < quadrantCount; ++i)
            {
                var quadrant = (Quadrant)((quadrantBegin + i) % quadrantCount);
                for (int j = 0, n = shuffledNavPoints.Count; j < n; ++j)
                {
                    var navPoint = shuffledNavPoints[j];
                    if (navPoint.locationType != TetraMapLocationType.Water) continue;
                    if (takenNavPoints.Contains(navPoint)) continue;
                    var q = CalcQuadrant(navPoint);
                    if (q != quadrant) continue;
                    takenNavPoints.Add(navPoint);
                    // Wraps NW (3) back to NE (0).
                    quadrantBegin = (int)q + 1;
                    quadrantBegin %= quadrantCount;
                    return navPoint;
                }
            }

            return null;
        };

        // Places one specific ship type; a missing point or ShipTable entry is logged and the ship
        // is skipped.
        System.Action<TetraAiShipType> SpawnAiShipByType = (shipType) =>
        {
            TetraMapNavPoint navPoint = FindNavPoint();
            if (navPoint == null)
            {
                Debug.LogErrorFormat("[TetraMapFactory::GenerateAiShips] No navPoint for {0}", shipType);
                return;
            }

            var shipData = GameParameters.ShipTable.ships.FirstOrDefault(s => s.shipType == shipType);
            if (shipData == null)
            {
                Debug.LogErrorFormat("[TetraMapFactory::GenerateAiShips] Missing ShipTableEntry for {0}", shipType);
                return;
            }

            mapState.aiShips.Add(shipData);
            mapState.aiShipsNavPoint.Add(navPoint.hash);
            // The ghost ship and Orlogg always start moving towards the player.
            mapState.aiShipsMoveTowardsPlayer.Add(true);
            mapState.aiShipsHasMetPlayer.Add(false);
        };

        // Spawned before faction ships, so it gets first pick of the quadrant rotation.
        if (MapShouldSpawnGhostShip(mapState.currentMapIndex))
        {
            // Only maps whose index shares the threshold's parity: with a threshold of 4, maps 4,
            // 6 and 8 get the ship and 5 and 7 do not.
            if (mapState.currentMapIndex % 2 == GameParameters.TweakData.mapIndexMeetGhostShip % 2)
                SpawnAiShipByType(TetraAiShipType.GhostShip);
        }
        else if (MapShouldSpawnOrlogg(mapState.currentMapIndex))
        {
            if (mapState.currentMapIndex % 2 == GameParameters.TweakData.mapIndexMeetOrlogg % 2)
                SpawnAiShipByType(TetraAiShipType.Orlogg);
        }

        foreach (KeyValuePair<EncounterFaction, int> entry in numShipsPerFaction)
        {
            EncounterFaction faction = entry.Key;
            int needShipCount = entry.Value;

            for (int i = 0; i < needShipCount; ++i)
            {
                TetraMapNavPoint navPoint = FindNavPoint();
                // Out of points: the ship is dropped, so preset counts are upper limits.
                if (navPoint == null) continue;

                GameParameters.ShipTable.ShipTableEntry shipData = EncounterUtils.RandomizeShip(rng, mapInstance.map.mapType, faction);
                mapState.aiShips.Add(shipData);
                mapState.aiShipsNavPoint.Add(navPoint.hash);
                // Unlike the two special ships, this flag is rolled per ship.
                mapState.aiShipsMoveTowardsPlayer.Add(rng.Rand01() < 0.5f);
                mapState.aiShipsHasMetPlayer.Add(false);
            }
        }
    }

    /// <summary>
    /// Instantiates one model per recorded mapState ship at its nav point under parent, and appends
    /// the transform, point and fresh sail physics to the cache's parallel lists; entries with no
    /// table entry, prefab or matching point are logged and skipped.
    /// </summary>
    private void SpawnAiShips(TetraMapCache mapInstance, TetraMapState mapState, Transform parent)
    {
        for (int i = 0, n = mapState.aiShips.Count; i < n; ++i)
        {
            GameParameters.ShipTable.ShipTableEntry shipEntry = mapState.aiShips[i];
            // The type is read before the null check only for the log message; a null entry logs
            // the enum's default.
            TetraAiShipType shipType = shipEntry != null ? shipEntry.shipType : default(TetraAiShipType);

            if (shipEntry == null)
            {
                Debug.LogErrorFormat("[TetraMapFactory::SpawnAiShips] Failed finding valid ShipTableEntry for ai shiptype '{0}'", shipType);
                continue;
            }

            // displayModelMap is a Resources path.
            GameObject shipPrefab = Resources.Load<GameObject>(shipEntry.displayModelMap);
            if (shipPrefab == null)
            {
                Debug.LogErrorFormat("[TetraMapFactory::SpawnAiShips] Failed finding valid prefab for ai shiptype '{0}'", shipType);
                continue;
            }

            uint navPointHash             = mapState.aiShipsNavPoint[i];
            // Saved hashes are matched against the rebuilt map's points, so those points must
            // carry the same hashes.
            TetraMapNavPoint navPoint     = mapInstance.navPoints.FirstOrDefault(p => p.hash == navPointHash);
            if (navPoint == null)
            {
                Debug.LogErrorFormat("[TetraMapFactory::SpawnAiShips] Failed finding valid navpoint for navpointhash '{0}'", navPointHash);
                continue;
            }
            GameObject        aiShipGameObject = Object.Instantiate(shipPrefab, parent);

            aiShipGameObject.transform.position = navPoint.transform.position;
            // Heading uses Unity's global Random, not the map RNG, so it differs between loads.
            aiShipGameObject.transform.rotation = Quaternion.Euler(0.0f, Random.value * 360.0f, 0.0f);
            mapInstance.aiShipsTfm.Add(aiShipGameObject.transform);
            mapInstance.aiShipsNavPoint.Add(navPoint);
            mapInstance.aiShipsSailPhysics.Add(new TetraMapSailPhysicsData());
        }
    }

    /// <summary>
    /// Puts the icon prefab for each registered encounter under its nav point, skipping visited
    /// points and types with no icon entry.
    /// </summary>
    private void SpawnPois(TetraMapCache mapInstance, TetraMapState mapState)
    {
        foreach (KeyValuePair<TetraMapNavPoint, EncounterData.EncounterDataEntry> entry in mapInstance.predefinedEncounterLookup)
        {
            TetraMapNavPoint navPoint = entry.Key;
            EncounterData.EncounterDataEntry encounterData = entry.Value;

            if (mapState.navPointsVisited.Contains(navPoint.hash))
                continue;

            // lookup prefab based on encounter type
            string prefabFilename;
            // Encounters without an icon entry stay in the lookup but show no marker.
            if (!GameData.encounterTypeIconPrefabLookup.TryGetValue(encounterData.encounterType, out prefabFilename))
            {
                continue;
            }
            GameObject prefab = Resources.Load<GameObject>(prefabFilename);
            Instantiate(prefab, navPoint.transform);
        }
    }

    /// <summary>
    /// Registers the encounter on one random free empty water point; nothing is added if no point
    /// is free or its type has no icon entry.
    /// </summary>
    private void TryGeneratePoi(TetraMath.Random rng, TetraMapCache mapInstance, GameParameters.EncounterData.EncounterDataEntry encounterData)
    {
        // make list of navPoint candidates to spawn poi
        List<TetraMapNavPoint> navPointCandidates = new List<TetraMapNavPoint>(32);
        FindNavPointCandidates(mapInstance, encounterData.encounterType, mapInstance.navPoints, navPointCandidates);
        if (navPointCandidates.Count > 0)
        {
            TetraMapNavPoint navPointWinner = TetraMath.PickRandom(rng.Rand(), navPointCandidates);
            var encounterType = encounterData.encounterType;
            string prefabFilename;
            if (GameData.encounterTypeIconPrefabLookup.TryGetValue(encounterType, out prefabFilename))
            {
                // Candidates exclude points already in the lookup, so this Add cannot hit a
                // duplicate key.
                mapInstance.predefinedEncounterLookup.Add(navPointWinner, encounterData);
            }
        }
    }

    /// <summary>
    /// Appends to dst every empty water point in src not yet holding an encounter.
    /// </summary>
    private void FindNavPointCandidates(TetraMapCache mapInstance, EncounterType encounterType, List<TetraMapNavPoint> src, List<TetraMapNavPoint> dst)
    {
        for (int i = 0, n = src.Count; i < n; ++i)
        {
            TetraMapNavPoint navPoint = src[i];
            if (navPoint.navPointType != TetraMapNavPointType.Empty) continue;
            if (navPoint.locationType != TetraMapLocationType.Water) continue;
            if (mapInstance.predefinedEncounterLookup.ContainsKey(navPoint)) continue;
            dst.Add(navPoint);
        }
    }

    /// <summary>
    /// Instantiates the prefab, gathers its POIs, points and connections, resolves entry and exit,
    /// then fills predefinedEncounterLookup in three passes: rolled POIs by map type, filler
    /// encounters on the remaining free water points, and ports on empty island points.
    /// </summary>
    private TetraMapCache Create(uint hash, GameObject prefab, Transform parent, bool mapShouldHaveExitNavPoint)
    {
        var mapInstance = new TetraMapCache();

        var mapGameObject = Object.Instantiate(prefab, parent);
        // Later steps read map.mapType, so the prefab root must carry TetraMap.
        mapInstance.map = mapGameObject.GetComponent<TetraMap>();

        // These overloads fill the cache's lists.
        mapGameObject.GetComponentsInChildren(mapInstance.pois);

        mapGameObject.GetComponentsInChildren(mapInstance.navPoints);

        mapGameObject.GetComponentsInChildren(mapInstance.navConnections);
        // With several Entry points the last one wins; the same holds for Exit.
        for (int i = 0, n = mapInstance.navPoints.Count; i < n; ++i)
        {
            TetraMapNavPoint navPoint = mapInstance.navPoints[i];
            if (navPoint.navPointType == TetraMapNavPointType.Entry)
            {
                mapInstance.navPointEntry = navPoint;
            }
            else if (navPoint.navPointType == TetraMapNavPointType.Exit)
            {
                if (mapShouldHaveExitNavPoint)
                {
                    mapInstance.navPointExit = navPoint;
                }
                else
                {
                    // An unused exit becomes an empty point, making it eligible for the encounter
                    // passes below, and its TetraMapExit object is deactivated.
                    navPoint.navPointType = TetraMapNavPointType.Empty;
                    EvbeDex.Find.ComponentInChildren<TetraMapExit>(this, navPoint.gameObject).gameObject.SetActive(false);
                }
            }
        }

        // Seeded from the hash, so the same hash with the same game data and maps-passed count
        // gives the same encounters.
        var rng = new TetraMath.Random(hash);

        // TradersHaven maps roll nothing in this step; only the filler and port passes apply to
        // them.
        if (mapInstance.map.mapType == TetraMapType.Tutorial) {
            // Weights zero out non-POI, non-tutorial and port entries, so only tutorial POIs other
            // than ports can be picked.
            var func = new System.Func<GameParameters.EncounterData.EncounterDataEntry, int>((GameParameters.EncounterData.EncounterDataEntry e) =>
            {
                if (!e.isPOI) return 0;
                if (e.mapType != TetraMapType.Tutorial) return 0;
                if (e.encounterType == EncounterType.Port) return 0;
                return e.weight;
            });
            var encounterData = rng.PickRandomWeighted(GameParameters.EncounterData.encounters, func);
            TryGeneratePoi(rng, mapInstance, encounterData);
        } else if (mapInstance.map.mapType == TetraMapType.TradersHaven) { 
        } else if (mapInstance.map.mapType == TetraMapType.PiratesCove) {
            // Pirates' cove allows any of its POIs, ports included.
            var func = new System.Func<GameParameters.EncounterData.EncounterDataEntry, int>((GameParameters.EncounterData.EncounterDataEntry e) =>
            {
                if (!e.isPOI) return 0;
                if (e.mapType != TetraMapType.PiratesCove) return 0;
                return e.weight;
            });

            var encounterData = rng.PickRandomWeighted(GameParameters.EncounterData.encounters, func);
            TryGeneratePoi(rng, mapInstance, encounterData);
        } else {
            // Builds a pool holding each POI type once per rolled try, trims it to the map's cap,
            // then places each entry.
            var poiList = new List<EncounterType>(32);
            int numTypes = GameData.encounterTypePoiArray.Length;
            int numPlayerPasses = GameData.session.NumMapsPassed;
            for (int i = 0; i < numTypes; ++i)
            {
                EncounterType encounterType = GameData.encounterTypePoiArray[i];
                int[] minTries = GameData.encounterTypeMinMax[encounterType][0];
                int[] maxTries = GameData.encounterTypeMinMax[encounterType][1];
                // Min and max tables are indexed by maps passed, clamped to their last entry; with
                // three-entry tables and five maps passed, entry 2 is used.
                int numTries = rng.RandRange(minTries[Mathf.Min(numPlayerPasses, minTries.Length - 1)], maxTries[Mathf.Min(numPlayerPasses, maxTries.Length - 1)] + 1);
                for (int t = 0; t < numTries; ++t)
                    poiList.Add(encounterType);
            }

            int maxPois = GameParameters.TweakData.mapTweak_maxPoisOnMap_Total[Mathf.Min(numPlayerPasses, GameParameters.TweakData.mapTweak_maxPoisOnMap_Total.Length - 1)];
            // Drops random pool entries until maxPois remain: 9 entries and a cap of 6 remove 3; a
            // pool at or under the cap is untouched.
            for (int i = maxPois, n = poiList.Count; i < n; ++i)
            {
                int index = rng.RandRange(poiList.Count);
                poiList.RemoveAt(index);
            }

            for (int i = 0, n = poiList.Count; i < n; ++i)
            {
                // Each surviving slot rolls a concrete encounter of that type.
                GameParameters.EncounterData.EncounterDataEntry encounterData = EncounterUtils.RandomizeNonShipEncounter(rng, mapInstance.map.mapType, poiList[i]);
                TryGeneratePoi(rng, mapInstance, encounterData);
            }
        }

        // Fills every remaining free empty water point with a RandomizeNonShipEncounter roll given
        // EncounterType.Invalid; a null roll leaves the point open.
        for (int i = 0, n = mapInstance.navPoints.Count; i < n; ++i)
        {
            TetraMapNavPoint navPoint = mapInstance.navPoints[i];
            if (navPoint.navPointType != TetraMapNavPointType.Empty) continue;
            if (navPoint.locationType != TetraMapLocationType.Water) continue;
            if (mapInstance.predefinedEncounterLookup.ContainsKey(navPoint)) continue;
            GameParameters.EncounterData.EncounterDataEntry encounterData = EncounterUtils.RandomizeNonShipEncounter(rng, mapInstance.map.mapType, EncounterType.Invalid);
            if (encounterData == null) continue;
            mapInstance.predefinedEncounterLookup.Add(navPoint, encounterData);
        }

        // Empty island points get port rolls; no ContainsKey check is needed because every earlier
        // pass only registers water points.
        for (int i = 0, n = mapInstance.navPoints.Count; i < n; ++i)
        {
            TetraMapNavPoint navPoint = mapInstance.navPoints[i];

            if (navPoint.navPointType != TetraMapNavPointType.Empty) continue;
            if (navPoint.locationType != TetraMapLocationType.Island) continue;

            GameParameters.EncounterData.EncounterDataEntry encounterData = EncounterUtils.RandomizeNonShipEncounter(rng, mapInstance.map.mapType, EncounterType.Port);
            if (encounterData == null) continue;
            mapInstance.predefinedEncounterLookup.Add(navPoint, encounterData);
        }

        return mapInstance;
    }
}
