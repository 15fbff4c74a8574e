/*
 * Per-map runtime record filled by the map factory. Create sets the map, entry and exit points,
 * gathers points, connections and POIs from the prefab, then fills the encounter lookup.
 * SpawnAiShips appends one entry per spawned ship to the three ship lists. Encounter queries key
 * on navPointCurrent, which callers must set first.
 */
using System.Collections.Generic;
using GameParameters;
using EvbeDex;
using TButt;
using UnityEngine;

public sealed class TetraMapCache
{
    public TetraMap map;

    public TetraMapNavPoint navPointCurrent;
    public TetraMapNavPoint navPointEntry;
    public TetraMapNavPoint navPointExit;

    /// <summary>
    /// The three ship lists are parallel: index i in each describes the same ship, so add and
    /// remove them together.
    /// </summary>
    public readonly List<Transform>          aiShipsTfm;       // instantiated AI ship transform
    public readonly List<TetraMapNavPoint>   aiShipsNavPoint;  // ai ship last visited nav point
    public readonly List<TetraMapSailPhysicsData> aiShipsSailPhysics; // TetraMapSailPhysicsData for ai ship transform

    public readonly List<TetraMapPoi> pois;

    public readonly List<TetraMapNavPoint> navPoints;

    public readonly List<TetraMapNavConnection>              navConnections;
    public readonly List<TetraMapNavConnection>              navConnectionsCurrent;

    public readonly Dictionary<TetraMapNavPoint, GameParameters.EncounterData.EncounterDataEntry> predefinedEncounterLookup; 

    public TetraMapCache()
    {
        aiShipsTfm        = new List<Transform>(GameParameters.TweakData.mapShipCountMax);
        aiShipsNavPoint   = new List<TetraMapNavPoint>(GameParameters.TweakData.mapShipCountMax);
        aiShipsSailPhysics = new List<TetraMapSailPhysicsData>(GameParameters.TweakData.mapShipCountMax);

        pois                = new List<TetraMapPoi>(32);

        navPoints           = new List<TetraMapNavPoint>(128);

        navConnections        = new List<TetraMapNavConnection>(512);
        navConnectionsCurrent = new List<TetraMapNavConnection>(16);

        predefinedEncounterLookup = new Dictionary<TetraMapNavPoint, GameParameters.EncounterData.EncounterDataEntry>(16);
    }

    public bool TryGetPredefinedEncounterAtNavPointCurrent(out GameParameters.EncounterData.EncounterDataEntry encounter)
    {
        // A null navPointCurrent makes Dictionary.TryGetValue throw, so set it before either
        // query.
        return predefinedEncounterLookup.TryGetValue(navPointCurrent, out encounter);
    }

    public bool HasPredefinedEncounterAtNavPointCurrent(EncounterType encounterType)
    {
        EncounterData.EncounterDataEntry encounterCur = null;
        predefinedEncounterLookup.TryGetValue(navPointCurrent, out encounterCur);
        // False when nothing is registered at the current point or its type differs.
        return encounterCur != null && encounterCur.encounterType == encounterType;
    }
}
