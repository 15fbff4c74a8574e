/*
 * Runs the map screen of the captain's cabin. Start loads the player ship model, makes a perk
 * match the equipped layout items, builds a seeded, shuffled map order with the tutorial and
 * special maps inserted, and loads the current map. Each Update casts the controller pointer to
 * highlight nav points joined to the current one, and a click on such a point starts PlayNextNode.
 * That coroutine moves AI ships, sails all ships with SailTick while charging food, and ticks crew
 * sickness. It then either loads the next map or queues encounters for ContinuePlayNode, which
 * plays them and checks for game over. The three flags behind IsInGameplay suspend map input for
 * that whole stretch, while the two layer masks on objectInteraction are swapped toward the GUI.
 */
using EvbeDex;
using captainscabin;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Start looks up one NarrativeEnginePlayer, NarrativeEnginePlayerData and
/// NarrativeEnginePlayerIdle with FindObjectOfType, and Update and the coroutines use them
/// directly, so the scene has to hold all three.
/// </summary>
public sealed class CaptainsCabinLogic
  : MonoBehaviour
{
  /// <summary>
  /// Upper bound, in seconds of simulated time, for one sail. If Time.fixedDeltaTime is 0.02 s, the
  /// loop in PlayNextNode runs at most 300 steps before every ship is snapped to its destination.
  /// </summary>
  private const float SAIL_DURATION_MAX = 6.0f;
  /// <summary>
  /// AI ships begin their SailTick only once elapsed sail time passes this, so they start moving
  /// after the player ship; the early-exit check also waits until then.
  /// </summary>
  private const float AI_SHIP_SAIL_DELAY = 0.7f;
  /// <summary>
  /// Angular acceleration in degrees per second squared that SailTick applies when the clamped
  /// rotation PID output reaches plus or minus 1.
  /// </summary>
  private const float ROTATION_FORCE_MAX = 3000.0f;
  private const float ROTATION_DRAG = 0.15f;
  /// <summary>
  /// Scales the translation PID output after its magnitude is clamped to 1, so the control force is
  /// at most 3 units.
  /// </summary>
  private const float TRANSLATION_FORCE_MAX = 3.0f;
  /// <summary>
  /// Fraction of velocity removed on each SailTick step; SailTick applies it to both the rotation
  /// velocity and the translation velocity.
  /// </summary>
  private const float TRANSLATION_DRAG = 0.15f;
  /// <summary>
  /// Multiplier on the control force magnitude for the part of the force kept along the raw control
  /// direction; the next constant caps that part at 0.3.
  /// </summary>
  private const float TRANSLATION_DRIFT = 1.5f;
  private const float TRANSLATION_DRIFT_FORCE_MAX = 0.3f;

  public GvrPointerPhysicsRaycaster controllerRaycaster;

  /// <summary>
  /// Sail physics state of the player ship, reset at the start of each sail; the AI ships keep
  /// theirs in mapInstance.aiShipsSailPhysics.
  /// </summary>
  TetraMapSailPhysicsData sailPhysicsPlayer = new TetraMapSailPhysicsData();
  /// <summary>
  /// Every SpeechPlayback found at Start; all of them are interrupted before a fresh encounter
  /// begins playing.
  /// </summary>
  SpeechPlayback[] speechPlaybacks;

  public Transform mapTileBase;
  public Transform mapShip;
  public TetraMapFactory mapFactory;
  public GameObject[] mapPrefabs;
  public GameObject mapPrefabTutorial;
  public GameObject mapPrefabTradersHaven;
  public GameObject mapPrefabPiratesCove;

  public GameObject shipExclamationMark;
  public GuiPopup crewSicknessGui;

  /// <summary>
  /// Single-bit masks built in Start by shifting 1 by the layer number, not raw layer indices.
  /// </summary>
  int shipInteractionLayer;
  int guiInteractionLayer;

  /// <summary>
  /// Map prefabs in play order for the run: mapPrefabs shuffled by orderHash, the tutorial
  /// optionally at index 0, and the two special maps inserted at tweak indices. The index passed to
  /// SetCurrentHash is a position in this list.
  /// </summary>
  List<GameObject> mapPrefabsShuffled;
  /// <summary>
  /// Live map built by LoadMap, holding nav points, connections and the index-aligned AI ship
  /// lists.
  /// </summary>
  TetraMapCache mapInstance;
  /// <summary>
  /// The previous frame's hover target, compared with mapNavPointHover so that highlight and sound
  /// calls happen only when the target changes.
  /// </summary>
  TetraMapNavPoint mapNavPointHoverPrev;
  /// <summary>
  /// Only ever set to a nav point that is an end of one of the current connections and is not the
  /// current point itself.
  /// </summary>
  TetraMapNavPoint mapNavPointHover;
  /// <summary>
  /// Set by PlayNextNode for the length of the sail.
  /// </summary>
  bool isInTransition;
  /// <summary>
  /// Set by ResumeEncounter and ContinuePlayNode while queued encounters play, and cleared when the
  /// queue is empty.
  /// </summary>
  bool isInEncounter;
  /// <summary>
  /// Set while the crew sickness popup waits for its button; the popup's callback clears it.
  /// </summary>
  bool isShowingCrewSicknessGui;
  ObjectInteraction objectInteraction;

  narrative.engine.NarrativeEnginePlayer narrativePlayer;
  narrative.engine.NarrativeEnginePlayerData narrativePlayerData;
  narrative.engine.NarrativeEnginePlayerIdle narrativePlayerIdle;

  /// <summary>
  /// Scratch list that Update reuses for hover connections. It is cleared after each use because
  /// CalcValidConnections only appends.
  /// </summary>
  List<TetraMapNavConnection> navConnectionsBuffer = new List<TetraMapNavConnection>(16);

  TetraMapType lastMapType;
  /// <summary>
  /// Keeps the normal map music from restarting when one normal map follows another. Special maps
  /// clear it, so the next normal map starts the music again.
  /// </summary>
  bool isPlayingNormalMapMusic;

  public bool IsInGameplay
  {
    get
    {
      // True during a sail, an encounter or the sickness popup. Update then skips all map input
      // and keeps the idle narrative from running.
      return isInTransition || isInEncounter || isShowingCrewSicknessGui;
    }
  }

  /// <summary>
  /// Scores one candidate move of an AI ship from two unit vectors. When following, the plain dot
  /// product favours edges that point at the player (1 straight at, -1 straight away); otherwise 1
  /// - |dot| favours edges at right angles to the player. Example: a candidate 60 degrees off has
  /// dot 0.5 and scores 0.5 in both modes, while one at 90 degrees scores 0 when following and 1
  /// otherwise.
  /// </summary>
  static float CalcAiNavPointTargetAffinity(
    Vector3 playerDirection,
    Vector3 adjacentDirection,
    bool doSailTowardsPlayer
    )
  {
    if (doSailTowardsPlayer)
    {
      return Vector3.Dot(adjacentDirection, playerDirection);
    }
    else
    {
      return 1.0f - Mathf.Abs(Vector3.Dot(adjacentDirection, playerDirection));
    }
  }

  void Start()
  {
    speechPlaybacks = FindObjectsOfType<SpeechPlayback>();

    /* Load player ship model */
    var playerShipId = GameData.session.PlayerShipId;
    // Assumes the session's ship id is a valid key in PlayerShips.
    var playerShipData = GameData.PlayerShips[playerShipId];
    var playerShipPrefab = Resources.Load<GameObject>(playerShipData.prefabNameMap);
    // A missing prefab is only logged; the map still loads, with no model under mapShip.
    if (playerShipPrefab == null)
    {
      Debug.LogErrorFormat("[CaptainsCabinLogic::Start] Failed finding valid prefab for playerShipId '{0}'", playerShipId);
    }
    else
    {
      // Parented under mapShip so the model follows the sail movement applied to that transform.
      Instantiate(playerShipPrefab, mapShip.transform);
    }

    /* Cheatfix - forcefix presence of Fortune's Friend modifier based on gamestate. */
    var hasModifierState = GameData.session.HasGamePerk(TetraModifier.Perk.FortunesFriend);
    // The perk is made to follow the equipment. A recorded perk with no slot holding the
    // FortunesFriend voodoo is removed, an equipped item with no perk adds it, and matching states
    // change nothing.
    var hasModifierActive = GameData.session.PlayerShipLayoutCustomization
      .Values.Any(r => r.voodooType == Inventory.VoodooType.FortunesFriend);
    if (hasModifierState != hasModifierActive)
    {
      if (hasModifierState)
      {
        GameData.session.RemoveGamePerk(TetraModifier.Perk.FortunesFriend);
      }
      else
      {
        GameData.session.AddGamePerk(TetraModifier.Perk.FortunesFriend);
      }
    }

    /* Narrative players */
    narrativePlayer = FindObjectOfType<narrative.engine.NarrativeEnginePlayer>();
    narrativePlayerData = FindObjectOfType<narrative.engine.NarrativeEnginePlayerData>();
    narrativePlayerIdle = FindObjectOfType<narrative.engine.NarrativeEnginePlayerIdle>();

    /* Interactions */
    shipInteractionLayer = 1 << LayerMask.NameToLayer("Ship");
    guiInteractionLayer = 1 << LayerMask.NameToLayer("SelectableObject");
    objectInteraction = new ObjectInteraction(controllerRaycaster);
    objectInteraction.SetPointerLayerMask(shipInteractionLayer, guiInteractionLayer);
    objectInteraction.SetInteractionLayerMask(shipInteractionLayer, guiInteractionLayer);
    objectInteraction.Enable();

    /* New Maps */
    var isNewMap = false;
    var mapState = GameData.session.MapState;
    // An orderHash of 0 means no run order exists yet, so a value from TetraMath.HashFnv1a32 is
    // stored once and reused on every later load of the session.
    if (mapState.orderHash == 0)
    {
      mapState.SetOrderHash(TetraMath.HashFnv1a32());
    }

    // Seeding with orderHash makes the shuffle the same for the whole session, so a stored map
    // hash and index keep pointing at the same list entry across scene loads.
    var rng = new TetraMath.Random(mapState.orderHash);
    mapPrefabsShuffled = mapPrefabs.ToList();
    TetraMath.Shuffle(rng, mapPrefabsShuffled);

    /* Insert tutorial map if needed */
    if (!GameData.session.HasPlayedTutorial())
    {
      // Inserting at 0 moves every shuffled map up one place, so the special-map tweak indices
      // below count positions that include the tutorial.
      mapPrefabsShuffled.Insert(0, mapPrefabTutorial);
    }

    /* Insert once per game maps at the correct position in the shuffled maps */
    mapPrefabsShuffled.Insert(GameParameters.TweakData.mapIndexTradersHaven, mapPrefabTradersHaven);
    // Traders Haven is inserted first. With its index 3 and Pirates Cove at 5, both land at their
    // indices; with Pirates Cove at 2, that insert pushes Traders Haven on to 4.
    mapPrefabsShuffled.Insert(GameParameters.TweakData.mapIndexPiratesCove, mapPrefabPiratesCove);

    // A currentHash of 0 means no map has been chosen. The first list entry (the tutorial when it
    // was inserted) becomes current, and LoadMap builds it as a new map instead of restoring
    // state.
    if (mapState.currentHash == 0)
    {
      var newMapIndex = 0;
      var newMapHash = mapPrefabsShuffled[newMapIndex].GetComponent<TetraMap>().hash;
      mapState.SetCurrentHash(newMapHash, newMapIndex);
      isNewMap = true;
    }

    LoadMap(isNewMap);

    /* Force user to continue encounter if present in queue */
    if (!isInEncounter && GameData.session.EncounterQueue.Any())
    {
      StartCoroutine(ResumeEncounter());
    }

    /* Update for new ship */
    StartCoroutine(TryPlayNewShipNarrative());
  }

  /// <summary>
  /// Waits 0.1 s, then, on the first use of the current ship this session, marks the ship as used
  /// and starts its first-time narrative. The ship is marked before the narrative id is checked, so
  /// an empty id logs only once.
  /// </summary>
  IEnumerator TryPlayNewShipNarrative()
  {
    yield return new WaitForSeconds(0.1f);

    var shipId = GameData.session.PlayerShipId;
    var isNeverOnShipBefore = !GameData.session.HasPlayedWithShipThisSession(shipId);
    if (isNeverOnShipBefore)
    {
      GameData.session.OnPlayWithShipThisSession(shipId);
      var narrativeId = GameData.PlayerShips[shipId].firstTimeSpecialNarrativeId;
      if (string.IsNullOrEmpty(narrativeId))
      {
        Debug.LogErrorFormat("[CaptainsCabinLogic::Start] FAIL play first time narrative for ship id '{0}'", shipId);
      }
      else
      {
        narrativePlayer.Start(narrativeId);
      }
    }
  }

  void OnDestroy()
  {
    // Pairs with the Enable call in Start.
    objectInteraction.Disable();
  }

  /// <summary>
  /// Builds the map for MapState.currentHash, either as a new map with CreateNew or restored with
  /// CreateFromState, both seeded with orderHash. It then fixes the starting nav point, places the
  /// ship there facing +X, restores the visited markers, picks music and, for a new map only, sends
  /// a tracking event. Start calls it, and PlayNextNode calls it when the exit point is reached.
  /// </summary>
  void LoadMap(bool isNewMap)
  {
    /* Dispose of current map if present */
    if (mapInstance != null)
    {
      // The previous map is destroyed first; on the call from Start, mapInstance is still null.
      mapFactory.Destroy(mapInstance);
    }

    /* Instantiate map visuals */
    var mapState = GameData.session.MapState;
    if (isNewMap)
    {
      // The prefab is looked up by hash in the shuffled list; List.Find gives null when no entry
      // matches.
      var mapPrefab = mapPrefabsShuffled.Find(p => p.GetComponent<TetraMap>().hash == mapState.currentHash);
      mapInstance = mapFactory.CreateNew(mapState.orderHash, mapPrefab, mapTileBase, mapState);
    }
    else
    {
      var mapPrefab = mapPrefabsShuffled.Find(p => p.GetComponent<TetraMap>().hash == mapState.currentHash);
      mapInstance = mapFactory.CreateFromState(mapState.orderHash, mapPrefab, mapTileBase, mapState);
    }

    /* Preprocess data - starting navpoint */
    var hasManualNavPointStart = (mapState.currentNavPointHash != 0);
    if (!hasManualNavPointStart)
    {
      mapState.SetCurrentNavPointHash(mapInstance.navPointEntry.hash);
    }

    /* Preprocess visual data - connections */
    ShowConnections(mapInstance.navConnections, false);

    /* Ship / NavPoint setup */
    var firstNavPoint = mapInstance.navPoints.FirstOrDefault(p => p.hash == mapState.currentNavPointHash);
    // FirstOrDefault gives null if no nav point carries the stored hash. SetMapNavPointCurrent
    // also marks the point visited and sets the adjacent markers.
    SetMapNavPointCurrent(firstNavPoint);
    mapShip.position = mapInstance.navPointCurrent.transform.position;
    // After every load the ship faces +X, whatever heading it had before.
    mapShip.forward = Vector3.right;

    /* Update already visited items */
    for (int i = 0, max = mapInstance.navPoints.Count; i < max; ++i)
    {
      var navPoint = mapInstance.navPoints[i];
      if (mapState.navPointsVisited.Contains(navPoint.hash))
      {
        navPoint.GetComponent<TetraMapNavPointGfx>().SetVisited();
      }
    }

    /* Start the appropriate music. */
    if (mapInstance.map.mapType == TetraMapType.TradersHaven)
    {
      CaptainsCabinSounds.Instance.OnMapTradersHaven();
      isPlayingNormalMapMusic = false;
    }
    else if (mapInstance.map.mapType == TetraMapType.PiratesCove)
    {
      CaptainsCabinSounds.Instance.OnMapPiratesCove();
      isPlayingNormalMapMusic = false;
    }
    else if (GameData.session.MapState.currentMapIndex == GameParameters.TweakData.mapIndexMeetGhostShip && !GameData.session.HasDefeatedGhostShipWithKraken())
    {
      CaptainsCabinSounds.Instance.OnMapGhostShip();
      isPlayingNormalMapMusic = false;
    }
    else if (GameData.session.MapState.currentMapIndex == GameParameters.TweakData.mapIndexMeetOrlogg && GameData.session.HasDefeatedGhostShipWithKraken())
    {
      CaptainsCabinSounds.Instance.OnMapOrlogg();
      isPlayingNormalMapMusic = false;
    }
    else if (!isPlayingNormalMapMusic)
    {
      CaptainsCabinSounds.Instance.OnEnterFirstNormalMap();
      isPlayingNormalMapMusic = true;
    }

    lastMapType = mapInstance.map.mapType;

    if (isNewMap)
    {
      // Only newly created maps are tracked, so restoring a map on a scene load sends nothing.
      Tracking.Track("rg_captainscabin_new_map")
        .AddParameter("player_ship_id", GameData.session.PlayerShipId.ToString())
        .AddParameter("map_hash", mapState.currentHash.ToString())
        .AddParameter("map_navpoint_passed_count", GameData.session.NumNodesPassed)
        .AddParameter("map_passed_count", GameData.session.NumMapsPassed)
        .Submit();
    }
  }

  /// <summary>
  /// Sets the proximity look on every connection in the list, shown when flag is true and hidden
  /// when false; the list itself is not changed.
  /// </summary>
  void ShowConnections(List<TetraMapNavConnection> connections, bool flag)
  {
    var mapState = GameData.session.MapState;
    for (int i = 0, max = connections.Count; i < max; ++i)
    {
      var connection = connections[i];
      connection.GetComponent<TetraMapNavConnectionGfx>().SetProximity(flag);
    }
  }

  /// <summary>
  /// Appends every connection that touches navPoint and does not clear the list first.
  /// SetMapNavPointCurrent clears its list before calling, and Update clears its list after use.
  /// </summary>
  void CalcValidConnections(TetraMapNavPoint navPoint, List<TetraMapNavConnection> validConnections)
  {
    for (int i = 0, max = mapInstance.navConnections.Count; i < max; ++i)
    {
      var connection = mapInstance.navConnections[i];
      if (connection.p0 == navPoint || connection.p1 == navPoint)
      {
        validConnections.Add(connection);
      }
    }
  }

  /// <summary>
  /// Linear scan over all connections that returns true if any of them joins a and b, in either
  /// direction. PlayNextNode uses it to decide whether an AI ship may jump onto the player's
  /// destination.
  /// </summary>
  bool AreNavPointsAdjacent(TetraMapNavPoint a, TetraMapNavPoint b)
  {
    /* Select all intercollections with navpoint */
    for (int i = 0, max = mapInstance.navConnections.Count; i < max; ++i)
    {
      var connection = mapInstance.navConnections[i];
      if ((connection.p0 == a && connection.p1 == b) || (connection.p0 == b && connection.p1 == a))
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Appends the far end of each connection that touches navPoint, so a point joined by two
  /// connections is added twice. The list is not cleared first.
  /// </summary>
  void CalcAdjacentNavPoints(TetraMapNavPoint navPoint, List<TetraMapNavPoint> adjacentNavPoints)
  {
    for (int i = 0, max = mapInstance.navConnections.Count; i < max; ++i)
    {
      var connection = mapInstance.navConnections[i];
      if (connection.p0 == navPoint)
      {
        adjacentNavPoints.Add(connection.p1);
      }
      else if (connection.p1 == navPoint)
      {
        adjacentNavPoints.Add(connection.p0);
      }
    }
  }

  /// <summary>
  /// Sets the adjacent marker only on neighbours that are unvisited Encounter points with a
  /// predefined, non-POI encounter; all other neighbours are skipped. SetMapNavPointCurrent calls
  /// it with false for the old point and true for the new one.
  /// </summary>
  void ToggleAdjacentNavPoints(TetraMapNavPoint navPoint, bool flag)
  {
    var mapState = GameData.session.MapState;

    var adjacentNavPoints = new List<TetraMapNavPoint>(8);
    CalcAdjacentNavPoints(navPoint, adjacentNavPoints);
    for (int i = 0, max = adjacentNavPoints.Count; i < max; ++i)
    {
      var adjacentNavPoint = adjacentNavPoints[i];

      if (mapState.navPointsVisited.Contains(adjacentNavPoint.hash))
      {
        continue;
      }

      if (adjacentNavPoint.navPointType != TetraMapNavPointType.Encounter)
      {
        continue;
      }

      GameParameters.EncounterData.EncounterDataEntry encounterData = null;
      if (!mapInstance.predefinedEncounterLookup.TryGetValue(adjacentNavPoint, out encounterData))
      {
        continue;
      }

      if (encounterData.isPOI)
      {
        continue;
      }

      adjacentNavPoint.GetComponent<TetraMapNavPointGfx>().SetAdjacent(flag);
    }
  }

  /// <summary>
  /// Moves the current position: marks the point visited, stores its hash, clears the adjacent
  /// markers around the old point, rebuilds and shows navConnectionsCurrent, then marks the new
  /// neighbours. The old-point toggle has to run before navPointCurrent is overwritten, or the old
  /// markers would stay on.
  /// </summary>
  void SetMapNavPointCurrent(TetraMapNavPoint mapNavPoint)
  {
    var mapState = GameData.session.MapState;
    mapNavPoint.GetComponent<TetraMapNavPointGfx>().SetVisited();
    mapState.SetCurrentNavPointHash(mapNavPoint.hash);

    ToggleAdjacentNavPoints(mapInstance.navPointCurrent, false);

    mapInstance.navPointCurrent = mapNavPoint;
    mapInstance.navConnectionsCurrent.Clear();
    CalcValidConnections(mapInstance.navPointCurrent, mapInstance.navConnectionsCurrent);
    ShowConnections(mapInstance.navConnectionsCurrent, true);

    ToggleAdjacentNavPoints(mapInstance.navPointCurrent, true);
  }

  /// <summary>
  /// Picks one random candidate and keeps it if nothing is chosen yet. Otherwise it keeps the pick
  /// only if the history is non-empty and the pick's last position in the history comes before the
  /// current choice's. LastIndexOf gives -1 for a narrative never played, so unplayed ones win.
  /// Example: with history [A, B] and current B at 1, a pick of A (0) or of an unplayed C (-1)
  /// replaces B. An empty candidate list changes nothing.
  /// </summary>
  void TryReplaceNarrative(
    TetraMath.Random rng,
    List<narrative.engine.NarrativeEngineData> candidateNarratives,
    ref narrative.engine.NarrativeEngineData currentNarrative)
  {
    if (!candidateNarratives.Any())
    {
      return;
    }

    var newNarrative = rng.PickRandom(candidateNarratives);

    if (currentNarrative == null) // Narrative does not exist
    {
      currentNarrative = newNarrative;
    }
    else if (narrativePlayerData.narrativeHistoryBuffer.Any())
    {
      var lastIndexOfNewNarrative = narrativePlayerData.narrativeHistoryBuffer.LastIndexOf(newNarrative);
      if (lastIndexOfNewNarrative < narrativePlayerData.narrativeHistoryBuffer.LastIndexOf(currentNarrative))
      {
        currentNarrative = newNarrative;
      }
    }
  }

  void Update()
  {
    // Runs every frame, even during gameplay, so the GUI stays usable in encounters and popups.
    objectInteraction.Process();

    // During a sail, an encounter or the popup, a playing idle narrative is stopped and the idle
    // timer is reset every frame, so idle chatter cannot start until the map is free again.
    if (IsInGameplay)
    {
      if (narrativePlayerIdle.IsPlaying)
      {
        narrativePlayerIdle.StopIdleNarrative();
      }
      narrativePlayerData.ResetIdleElapsed();
      return;
    }

    /* Process map cursor */
    RaycastHit hitInfo;
    var pointerRay = controllerRaycaster.GetLastRay().ray;
    // Tests only colliders on the IgnorePointerRay layer within 10 units; on a miss,
    // hitInfo.collider is null and nothing is hovered.
    Physics.Raycast(pointerRay, out hitInfo, 10.0f, 1 << LayerMask.NameToLayer("IgnorePointerRay"));
    mapNavPointHoverPrev = mapNavPointHover;
    mapNavPointHover = null;
    if (hitInfo.collider != null)
    {
      var hoveredNavPoint = hitInfo.collider.gameObject.GetComponent<TetraMapNavPoint>();
      // A hit counts as a hover only if it is not the current point and is an end of a current
      // connection. A collider without a TetraMapNavPoint gives null, which matches no connection
      // end.
      if (hoveredNavPoint != mapInstance.navPointCurrent)
      {
        for (int i = 0, max = mapInstance.navConnectionsCurrent.Count; i < max; ++i)
        {
          var connection = mapInstance.navConnectionsCurrent[i];
          if (connection.p0 == hoveredNavPoint || connection.p1 == hoveredNavPoint)
          {
            mapNavPointHover = hoveredNavPoint;
            break;
          }
        }
      }
    }

    // On a change of hover target, the old target loses its highlight and sound, and its
    // connections are dimmed. The current point's connections are then shown again because the
    // dimming may have covered ones they share. Last, the new target's connections are lit.
    if (mapNavPointHover != mapNavPointHoverPrev)
    {
      if (mapNavPointHoverPrev != null)
      {
        var mapNavPointGfx = mapNavPointHoverPrev.GetComponent<TetraMapNavPointGfx>();
        mapNavPointGfx.SetHighlight(false);
        CaptainsCabinSounds.Instance.OnNodeHoverEnd(mapNavPointGfx.transform);

        CalcValidConnections(mapNavPointHoverPrev, navConnectionsBuffer);
        ShowConnections(navConnectionsBuffer, false);
        ShowConnections(mapInstance.navConnectionsCurrent, true);
        navConnectionsBuffer.Clear();
      }

      if (mapNavPointHover != null)
      {
        var mapNavPointGfx = mapNavPointHover.GetComponent<TetraMapNavPointGfx>();
        mapNavPointGfx.SetHighlight(true);
        CaptainsCabinSounds.Instance.OnNodeHoverStart(mapNavPointGfx.transform);

        CalcValidConnections(mapNavPointHover, navConnectionsBuffer);
        ShowConnections(navConnectionsBuffer, true);
        navConnectionsBuffer.Clear();
      }
    }

    // A click with no valid hover target does nothing. Otherwise the connection between the
    // current point and the target is recorded as visited and the sail starts. PlayNextNode sets
    // isInTransition before its first yield, so later clicks stop at the IsInGameplay check.
    if (TetraHelpers.IsClick())
    {
      if (mapNavPointHover != null)
      {
        TetraMapNavConnection validConnection = null;
        for (int i = 0, max = mapInstance.navConnectionsCurrent.Count; i < max; ++i)
        {
          var connection = mapInstance.navConnectionsCurrent[i];
          if ((connection.p0 == mapInstance.navPointCurrent && connection.p1 == mapNavPointHover)
            || (connection.p0 == mapNavPointHover && connection.p1 == mapInstance.navPointCurrent))
          {
            validConnection = connection;
            break;
          }
        }

        var mapNavPoint = mapNavPointHover.GetComponent<TetraMapNavPointGfx>();
        if (validConnection == null)
        {
          CaptainsCabinSounds.Instance.OnNodeClick(mapNavPoint.transform);
        }
        else
        {
          CaptainsCabinSounds.Instance.OnNodeClick(mapNavPoint.transform);
          GameData.session.MapState.navConnectionsVisited.Add(validConnection.hash);
          StartCoroutine(PlayNextNode(mapInstance.navPointCurrent, mapNavPointHover));
        }
      }
    }
  }

  /// <summary>
  /// Advances one ship by one physics step toward target. It returns false only when the ship is
  /// within 0.001 units of the target (squared distance under 1e-6) and almost still (squared speed
  /// under 1e-4). A rotation PID steers the signed yaw error, and the translation push applies only
  /// while it points within about 48 degrees of forward, so ships turn before they move. Velocities
  /// persist in data between calls.
  /// </summary>
  static bool SailTick(
    Transform ship,
    TetraMapSailPhysicsData data,
    Vector3 target,
    float dt
    )
  {
    var isBusy = true;
    var dirGoalRel = (target - ship.position);
    var distGoalSqr = dirGoalRel.sqrMagnitude;

    // Rotation computation.
    if (distGoalSqr > 0.0001f)
    {
      var dirGoal = Vector3.Normalize(target - ship.position);
      var rotGoalErr = Quaternion.FromToRotation(ship.forward, dirGoal);

      // Make sure we rotate closest route.
      var rotVal = rotGoalErr.eulerAngles.y;
      // The yaw from FromToRotation comes in as 0 to 360 and is mapped to -180 to 180, so the ship
      // turns the short way; for example, 270 becomes -90 before it is scaled to -1 to 1 for the
      // PID.
      if (rotVal > 180.0f)
      {
        rotVal -= 360.0f;
      }

      // PID rotation considering forward direction
      var rotPid = data.pidRotation.Tick(rotVal / 180.0f, dt);

      // Apply actual rotation according to net force
      data.rotationVelocity *= (1.0f - TRANSLATION_DRAG);
      // Velocity first loses 15%, then gains dt times up to 3000 degrees per second squared; at dt
      // 0.02 with full PID output, it grows by 60 degrees per second on each step.
      var rotForce = ROTATION_FORCE_MAX * Mathf.Clamp(rotPid, -1f, 1f);
      data.rotationVelocity += dt * rotForce;
      var rotDelta = dt * data.rotationVelocity;
      // The z term is the negative of the current local roll, so any roll is undone while the yaw
      // delta is applied.
      ship.localRotation *= Quaternion.Euler(0.0f, rotDelta, -ship.localRotation.eulerAngles.z);
    }

    // Translation computation.
    var controlTanslation = data.pidTranslation.Tick(dirGoalRel, dt);
    if ((Mathf.Abs(distGoalSqr) < 0.000001f) &&
      (Mathf.Abs(data.translationVelocity.sqrMagnitude) < 0.0001f))
    {
      isBusy = false;
    }

    // Apply actual translation according to net force
    data.translationVelocity *= (1.0f - TRANSLATION_DRAG);
    // Thrust is applied only when the control direction lies within about 48 degrees of forward
    // (cosine above 0.67); otherwise the ship coasts on decaying velocity while it turns.
    if (Vector3.Dot(controlTanslation.normalized, ship.forward) > 0.67f)
    {
      var controlTranslationForce = TRANSLATION_FORCE_MAX * Vector3.ClampMagnitude(controlTanslation, 1.0f);
      var projCtrlTranslation = Vector3.Dot(controlTranslationForce, ship.forward);
      // The force is rebuilt from two parts. One lies along the control direction, sized as 1.5
      // times the magnitude but capped at 0.3; the other is the projection onto forward. A full
      // force of 3 straight ahead gives 0.3 + 3 = 3.3 along forward.
      controlTranslationForce = controlTranslationForce.normalized * Mathf.Min(TRANSLATION_DRIFT_FORCE_MAX,
        controlTranslationForce.magnitude * TRANSLATION_DRIFT);
      controlTranslationForce += projCtrlTranslation * ship.forward;
      data.translationVelocity += dt * controlTranslationForce;
      // Vertical speed is zeroed so ships stay on the plane of the map.
      data.translationVelocity.y = 0.0f;
    }
    var movementDelta = dt * data.translationVelocity;
    ship.localPosition += movementDelta;

    return isBusy;
  }

  /// <summary>
  /// Coroutine for one player move from src to dst. It blocks map input, chooses AI ship
  /// destinations, sails all ships while charging food, and updates crew sickness. It then either
  /// moves on to the next map or queues encounters and waits for ContinuePlayNode. Update starts it
  /// on a valid click.
  /// </summary>
  IEnumerator PlayNextNode(TetraMapNavPoint playerNavPointSrc, TetraMapNavPoint playerNavPointDst)
  {
    // The masks are swapped so that the pointer and interaction go to the GUI layer during the
    // move.
    objectInteraction.SetInteractionLayerMask(guiInteractionLayer, shipInteractionLayer);
    objectInteraction.SetPointerLayerMask(guiInteractionLayer, shipInteractionLayer);

    var mapState = GameData.session.MapState;
    UpdateNewItemVisuals();

    var srcGfx = playerNavPointSrc.GetComponent<TetraMapNavPointGfx>();
    var dstGfx = playerNavPointDst.GetComponent<TetraMapNavPointGfx>();

    // Not seeded from orderHash; this generator drives AI moves, sickness deaths and ship
    // encounter picks for this move.
    var rng = new TetraMath.Random();

    /* Start showing ship Leave animation - connections faded to hovering only */
    isInTransition = true;
    CaptainsCabinSounds.Instance.OnStartSailing(mapShip);
    // The current connections are dimmed for the trip; SetMapNavPointCurrent lights the new ones
    // on arrival.
    ShowConnections(mapInstance.navConnectionsCurrent, false);

    /* AI Ship sail */
    {
      var destValidNavPoints = new List<TetraMapNavPoint>(8);
      // mapState.aiShips, mapInstance.aiShipsNavPoint and the other AI lists are index-aligned, so
      // entry i of each describes the same ship.
      for (int i = 0, max = mapState.aiShips.Count; i < max; ++i)
      {
        var aiShipData = mapState.aiShips[i];
        var aiShipNavPointSrc = mapInstance.aiShipsNavPoint[i];

        // A ship already on the player's destination stays put, so the meeting happens there.
        if (aiShipNavPointSrc == playerNavPointDst)
        {
          continue;
        }

        var doMoveShip = false;
        var pApproachAdjacentPlayer = 0.0f;
        var pMoveTowardsPlayer = 0.0f;
        // Each faction gives three numbers: the chance to move on this turn, the chance to jump
        // onto the player's destination when adjacent, and the chance of following when the follow
        // flag is re-rolled. An unknown faction always moves, uses 0.5 for the other two and logs
        // an error.
        switch (aiShipData.encounterFaction)
        {
        case EncounterFaction.Civilian:
          doMoveShip = rng.Rand01() < GameParameters.TweakData.mapShipPMoveCivilian;
          pApproachAdjacentPlayer = GameParameters.TweakData.mapShipPApproachAdjacentPlayerCivilian;
          pMoveTowardsPlayer = GameParameters.TweakData.mapShipPMoveTowardsPlayerCivilian;
          break;
        case EncounterFaction.Navy:
          doMoveShip = rng.Rand01() < GameParameters.TweakData.mapShipPMoveNavy;
          pApproachAdjacentPlayer = GameParameters.TweakData.mapShipPApproachAdjacentPlayerNavy;
          pMoveTowardsPlayer = GameParameters.TweakData.mapShipPMoveTowardsPlayerNavy;
          break;
        case EncounterFaction.Pirate:
          doMoveShip = rng.Rand01() < GameParameters.TweakData.mapShipPMovePirate;
          pApproachAdjacentPlayer = GameParameters.TweakData.mapShipPApproachAdjacentPlayerPirate;
          pMoveTowardsPlayer = GameParameters.TweakData.mapShipPMoveTowardsPlayerPirate;
          break;
        default:
          doMoveShip = true;
          pApproachAdjacentPlayer = 0.5f;
          pMoveTowardsPlayer = 0.5f;
          Debug.LogErrorFormat("[CaptainsCabinLogic::PlayNextNode] Unhandled faction type '{0}'", aiShipData.encounterFaction);
          break;
        }

        // Orlogg and the ghost ship always move, and both of their chances are set to 1.
        if (aiShipData.shipType == TetraAiShipType.Orlogg || aiShipData.shipType == TetraAiShipType.GhostShip)
        {
          doMoveShip = true;
          pApproachAdjacentPlayer = 1f;
          pMoveTowardsPlayer = 1f;
        }

        if (!doMoveShip)
        {
          continue;
        }

        /* Test if we should move and follow */
        if (GameData.session.NumNodesPassed % rng.RandRange(1, 4) == 0)
        {
          mapState.aiShipsMoveTowardsPlayer[i] = (rng.Rand01() < pMoveTowardsPlayer);
        }

        /* Sanity code for selecting destination */
        var aiShipNavPointDst = aiShipNavPointSrc;
        // The jump happens only if no AI ship already holds the player's destination, the roll
        // passes and the two points are connected. aiShipsNavPoint is updated inside this loop, so
        // once one ship has jumped, later ships see that point as taken.
        if (!mapInstance.aiShipsNavPoint.Contains(playerNavPointDst) && (rng.Rand01() < pApproachAdjacentPlayer) && AreNavPointsAdjacent(playerNavPointDst, aiShipNavPointSrc))
        {
          aiShipNavPointDst = playerNavPointDst;
          Debug.DrawLine(aiShipNavPointSrc.transform.position, aiShipNavPointDst.transform.position, new Color(0.5f, 0.5f, 0f), 5f);
        }
        else
        {
          var followPlayer = mapState.aiShipsMoveTowardsPlayer[i];

          /* Sanity code for moving towards / away from player - prefers target towards/away, but doesn't determine direction. Floats alter current direction at all times. */
          destValidNavPoints.Clear();
          CalcAdjacentNavPoints(aiShipNavPointSrc, destValidNavPoints);
          TetraMath.Shuffle(rng, destValidNavPoints);
          var playerNavPointDstPosition = playerNavPointDst.transform.position;
          var direction = Vector3.Normalize(playerNavPointDstPosition - aiShipNavPointSrc.transform.position);
          var bestTargetAffinity = float.MinValue;
          for (int ni = 0, maxni = destValidNavPoints.Count; ni < maxni; ++ni)
          {
            var navPointDst = destValidNavPoints[ni];

            /* Do not enter Encounters. Orlogg would have linked navpoint checked. */
            if (navPointDst.locationType != TetraMapLocationType.None)
            {
              continue;
            }

            /* No ship can use the navpoint its already on. */
            if (mapInstance.aiShipsNavPoint.Contains(navPointDst))
            {
              continue;
            }

            /* Force avoid player navpoint - we already made the choice to go for another at this point. */
            if (navPointDst == playerNavPointDst)
            {
              continue;
            }

            var directionTry = Vector3.Normalize(navPointDst.transform.position - aiShipNavPointSrc.transform.position);
            var targetAffinity = CalcAiNavPointTargetAffinity(direction, directionTry, followPlayer);
            if (bestTargetAffinity < targetAffinity) // Prefers current direction AND follow direction.
            {
              bestTargetAffinity = targetAffinity;
              aiShipNavPointDst = navPointDst;
            }
          }

          if (followPlayer)
          {
            Debug.DrawLine(aiShipNavPointSrc.transform.position, aiShipNavPointDst.transform.position, new Color(1.0f, 0.0f, 0.0f), 5.0f);
          }
          else
          {
            Debug.DrawLine(aiShipNavPointSrc.transform.position, aiShipNavPointDst.transform.position, new Color(0.0f, 0.0f, 1.0f), 5.0f);
          }
        }

        Debug.LogFormat("AI SHIP MOVE {0} {1} :: {2} ({3}) -> {4} ({5})", i, aiShipData.shipType, aiShipNavPointSrc.hash, aiShipNavPointSrc.transform.position, aiShipNavPointDst.hash, aiShipNavPointDst.transform.position);
        // The live nav point and its saved hash are updated together, so a reload restores the new
        // position.
        mapInstance.aiShipsNavPoint[i] = aiShipNavPointDst;
        mapState.aiShipsNavPoint[i] = aiShipNavPointDst.hash;
      }
    }

    /* Start showing food wasted due to journey */
    var invDistance = 1f / Vector3.Distance(srcGfx.transform.position, dstGfx.transform.position);
    var foodPaid = 0;

    // Crew members whose templateID is skeleton are left out of the food count.
    var playerCrewCountExceptSkeletons = 0;
    for (int i = 0, max = GameData.session.CrewMemberData.Count; i < max; ++i)
    {
      if (GameData.session.CrewMemberData[i].templateID != "skeleton")
      {
        playerCrewCountExceptSkeletons++;
      }
    }

    // The cost comes from a table indexed by crew size, with the count clamped to the last entry;
    // with a 5-entry table and 7 crew, entry 4 is used.
    var foodCost = GameParameters.TweakData.foodCostPerSailor[Mathf.Clamp(playerCrewCountExceptSkeletons, 0, GameParameters.TweakData.foodCostPerSailor.Length - 1)];

    /* Start actual sail */
    sailPhysicsPlayer.Reset();
    for (int i = 0, max = mapInstance.aiShipsSailPhysics.Count; i < max; ++i)
    {
      mapInstance.aiShipsSailPhysics[i].Reset();
    }

    var elapsed = 0.0f;
    while (elapsed < SAIL_DURATION_MAX)
    {
      // Simulated time advances by the fixed step, and each iteration waits for a fixed update, so
      // the sail runs in physics time.
      elapsed += Time.fixedDeltaTime;

      /* Player ship Sail Tick - returns false once we reached destination */
      bool anyBusy = SailTick(mapShip, sailPhysicsPlayer, dstGfx.transform.position, Time.fixedDeltaTime);

      /* Gradually pay food costs - we trust the player food amount cap handles overspending */
      var elapsedDistanceNormalized = Vector3.Distance(srcGfx.transform.position, mapShip.position) * invDistance;
      // Food is charged in whole units as distance is covered. With a cost of 3, progress 0.5
      // gives min(3, (int)(4 * 0.5)) = 2 units owed, and the part not yet paid is subtracted.
      // Using 1 + cost reaches the full 3 by three quarters of the way. Each payment also spawns a
      // food icon just above the ship.
      var foodToPay = Mathf.Min(foodCost, (int)((1 + foodCost) * elapsedDistanceNormalized));
      if (foodPaid < foodToPay)
      {
        GameData.session.ChangeInventoryAmount(Inventory.CargoType.Food, foodPaid - foodToPay);
        foodPaid = foodToPay;

        var prefabUIFoodIcon = Resources.Load<GameObject>("UIFoodIcon");
        var instanceUIFoodIcon = GameObject.Instantiate(prefabUIFoodIcon);
        instanceUIFoodIcon.transform.position = mapShip.position + 0.05f * Vector3.up;
      }

      /* AI Ship Sail tick - returns false once we reached destination */
      if (elapsed > AI_SHIP_SAIL_DELAY)
      {
        for (int i = 0, max = mapState.aiShips.Count; i < max; ++i)
        {
          var shipTfm = mapInstance.aiShipsTfm[i];
          var shipNavPointDst = mapInstance.aiShipsNavPoint[i];
          var shipPhysics = mapInstance.aiShipsSailPhysics[i];
          anyBusy |= SailTick(shipTfm, shipPhysics, shipNavPointDst.transform.position, Time.fixedDeltaTime);
        }

        if (!anyBusy)
        {
          break;
        }
      }

      yield return new WaitForFixedUpdate();
    }

    /* Force rest of food payment */
    if (foodPaid < foodCost)
    {
      GameData.session.ChangeInventoryAmount(Inventory.CargoType.Food, foodPaid - foodCost);
    }

    /* Now that we reached destination, force correct transform location and end sail */
    mapShip.transform.position = dstGfx.transform.position;
    for (int i = 0, max = mapInstance.aiShipsTfm.Count; i < max; ++i)
    {
      mapInstance.aiShipsTfm[i].position = mapInstance.aiShipsNavPoint[i].transform.position;
    }
    CaptainsCabinSounds.Instance.OnStopSailing(mapShip);

    isInTransition = false;

    /* Selection */
    var navPointFirstTimeVisited = !mapState.navPointsVisited.Contains(playerNavPointDst.hash);
    srcGfx.SetHighlight(false);
    SetMapNavPointCurrent(playerNavPointDst);
    dstGfx.SetHighlight(true);

    /* Update stats */
    GameData.session.NumNodesPassed++;

    /* Crew rest / sickness */
    {
      StringBuilder noChoiceText = new StringBuilder();

      int nCrewMembersRecoveredOrDied = 0;

      // Runs backwards because a crew member can be removed inside the loop. Every member regains
      // health, clamped to 1. A sick member counts down one node and, on reaching zero, either
      // dies or recovers; the captain never dies here.
      for (int i = GameData.session.CrewMemberData.Count - 1; i >= 0; i--)
      {
        CrewMemberData crewMember = GameData.session.CrewMemberData[i];
        crewMember.health = Mathf.Clamp01(crewMember.health + GameParameters.TweakData.crewRegenHealthPerMapNode);

        if (crewMember.sickForNumNodes == 0)
        {
          continue; // healthy
        }

        crewMember.sickForNumNodes--;

        if (crewMember.sickForNumNodes > 0)
        {
          continue; // still sick
        }

        nCrewMembersRecoveredOrDied++;

        string localeKey;
        if ((rng.Rand01() < GameParameters.TweakData.chanceOfCrewMemberDyingAfterSickness)
          && (crewMember.templateID != "captain"))
        {
          GameData.session.CrewMemberData.Remove(crewMember);
          localeKey = "SickCrewMember/Die";
        }
        else
        {
          localeKey = "SickCrewMember/Recover";
        }

        string localizedText;
        // The crew member's name fills the localized template; if the lookup fails it is only
        // logged and the line is left out of the popup.
        if (!EvbeDex.Locale.Instance.TryFormat(localeKey, out localizedText, crewMember.name))
        {
          Debug.LogError("[CaptainsCabinLogic::PlayNextNode] on sick crew member final tick, failed localizing string '" + localeKey + "'");
        }
        else
        {
          noChoiceText.AppendLine(localizedText);
        }
      }

      // The popup appears only if at least one member's sickness ended. The coroutine then yields
      // each frame until the button callback clears the flag, and IsInGameplay keeps map input off
      // in the meantime.
      if (nCrewMembersRecoveredOrDied > 0)
      {
        this.isShowingCrewSicknessGui = true;
        this.crewSicknessGui.SetButtonTextAndCallback(null, () => {
          this.isShowingCrewSicknessGui = false;
        });
        this.crewSicknessGui.SetText(noChoiceText.ToString());
        this.crewSicknessGui.Show();

        while (this.isShowingCrewSicknessGui)
        {
          yield return null;
        }

        this.crewSicknessGui.Hide();
      }
    }

    /* Return to new map, or trigger encounter */
    if (mapInstance.navPointCurrent == mapInstance.navPointExit)
    {
      if (mapInstance.map.mapType == TetraMapType.Tutorial)
      {
        EvbeDex.Tracking.Track("rg_tutorial_management_map_finished").Submit();

        GameData.session.OnFinishedTutorial();
      }

      GameData.session.NumMapsPassed++;
      // The next index is one past the current map's position; if the hash is not found, FindIndex
      // gives -1 and the index becomes 0.
      int newMapIndex = 1 + mapPrefabsShuffled.FindIndex(p => p.GetComponent<TetraMap>().hash == GameData.session.MapState.currentHash);

      // Traders Haven is skipped unless FortunesFriend is equipped, and Pirates Cove unless
      // CursedCompass is. Example: current index 2 with Traders Haven at 3 and no item gives 4; if
      // Pirates Cove is at 4 and there is no compass, it becomes 5.
      if ((newMapIndex == GameParameters.TweakData.mapIndexTradersHaven) &&
        (!GameData.session.PlayerShipLayoutCustomization.Values.Any(r => r.voodooType == Inventory.VoodooType.FortunesFriend)))
      {
        newMapIndex++;
      }

      if ((newMapIndex == GameParameters.TweakData.mapIndexPiratesCove) &&
        (!GameData.session.PlayerShipLayoutCustomization.Values.Any(r => r.voodooType == Inventory.VoodooType.CursedCompass)))
      {
        newMapIndex++;
      }

      if (newMapIndex < mapPrefabsShuffled.Count)
      {
        GameData.session.MapState.SetCurrentHash(mapPrefabsShuffled[newMapIndex].GetComponent<TetraMap>().hash, newMapIndex);
        LoadMap(true);
      }
      else
      {
        GameData.session.GameOverReason = PlaythroughGameOverReason.WinReachedEndOfTheWorld;
        TetraScenes.LoadShipSelection();
      }
      // Ends the coroutine here, so ContinuePlayNode does not run for this move.
      yield break;
    }
    else
    {
      GameParameters.EncounterData.EncounterDataEntry encounterData = null;
      // A predefined encounter is queued on a first visit, or on every visit for a Port; nothing
      // is queued when the factory returns null.
      if (mapInstance.predefinedEncounterLookup.TryGetValue(mapInstance.navPointCurrent, out encounterData))
      {
        if ((encounterData.encounterType == EncounterType.Port) || navPointFirstTimeVisited)
        {
          var encounter = GameData.encounters4Factory.CreateNonShipEncounter(GameData.session, encounterData);
          if (encounter != null)
          {
            GameData.session.EncounterQueue.Enqueue(encounter);
          }
        }
      }
      else if (mapInstance.navPointCurrent.navPointType == TetraMapNavPointType.Encounter)
      {
        Debug.LogErrorFormat("[CaptainsCabinLogic] Couldn't find valid wildcard encounter on current navpoint.");
      }
    }

    /* Display encounters if any. */
    for (int i = 0, max = mapInstance.aiShipsNavPoint.Count; i < max; ++i)
    {
      var aiShipNavPoint = mapInstance.aiShipsNavPoint[i];
      if (aiShipNavPoint != playerNavPointDst)
      {
        continue;
      }

      var aiShipData = mapState.aiShips[i];
      var hasMetPlayer = mapState.aiShipsHasMetPlayer[i];
      mapState.aiShipsHasMetPlayer[i] = true;
      mapState.aiShipsMoveTowardsPlayer[i] = false;


      GameParameters.EncounterData.EncounterDataEntry encounterDataEntry = null;
      if (aiShipData.shipType == TetraAiShipType.Orlogg)
      {
        // Orlogg and the ghost ship use the first entry of their type in the encounter table.
        encounterDataEntry = (from e in GameParameters.EncounterData.encounters
                  where e.encounterType == EncounterType.Orlogg
                  select e)
                  .FirstOrDefault();
        if (encounterDataEntry == null)
        {
          Debug.LogErrorFormat("[CaptainsCabinLogic] Missing EncounterDataEntry for Orlogg");
        }
      }
      else if (aiShipData.shipType == TetraAiShipType.GhostShip)
      {
        encounterDataEntry = (from e in GameParameters.EncounterData.encounters
                  where e.encounterType == EncounterType.GhostShip
                  select e)
                  .FirstOrDefault();
        if (encounterDataEntry == null)
        {
          Debug.LogErrorFormat("[CaptainsCabinLogic] Missing EncounterDataEntry for GhostShip");
        }
      }
      else
      {
        // Other ships draw a random encounter by map type, faction and earlier meeting; if none is
        // found, the next ship on the same point is tried.
        encounterDataEntry = EncounterUtils.RandomizeShipEncounter(rng, mapInstance.map.mapType, aiShipData.encounterFaction, hasMetPlayer);
        if (encounterDataEntry == null)
        {
          Debug.LogErrorFormat("[CaptainsCabinLogic] Failed finding valid encounter for faction '{0}'", aiShipData.encounterFaction);
          continue;
        }
      }

      var encounter = GameData.encounters4Factory.CreateShipEncounter(GameData.session, encounterDataEntry, aiShipData.shipType);
      if (encounter != null)
      {
        GameData.session.EncounterQueue.Enqueue(encounter);
      }

      break;
    }

    // Waits for the encounter queue, even an empty one, to be played out; ContinuePlayNode
    // restores the map layer masks at the end.
    yield return StartCoroutine(ContinuePlayNode());
  }

  /// <summary>
  /// Blocks map input, then waits one real-time second, which ignores Time.timeScale, before
  /// playing the queued encounters.
  /// </summary>
  IEnumerator ResumeEncounter()
  {
    /* Main event handling */
    objectInteraction.SetInteractionLayerMask(guiInteractionLayer, shipInteractionLayer);
    objectInteraction.SetPointerLayerMask(guiInteractionLayer, shipInteractionLayer);
    isInEncounter = true;

    yield return new WaitForSecondsRealtime(1f);

    yield return StartCoroutine(ContinuePlayNode());
  }

  /// <summary>
  /// Plays the queued encounters one at a time until the queue is empty, then restores map input
  /// and checks the food and narrative triggers. Each encounter is peeked, ticked every frame while
  /// it plays and dequeued only afterwards, so if the coroutine stops early the encounter stays at
  /// the head of the queue.
  /// </summary>
  IEnumerator ContinuePlayNode()
  {
    objectInteraction.SetInteractionLayerMask(guiInteractionLayer, shipInteractionLayer);
    objectInteraction.SetPointerLayerMask(guiInteractionLayer, shipInteractionLayer);
    isInEncounter = true;

    var mapState = GameData.session.MapState;
    while (GameData.session.EncounterQueue.Any())
    {
      var encounter = GameData.session.EncounterQueue.Peek();
      // An encounter that is already playing is not started again; speech is interrupted only
      // before a fresh Play.
      if (!encounter.IsPlaying)
      {
        /* Force interrupt all narratives and dialogues during encounters */
        for (int i = 0, max = speechPlaybacks.Length; i < max; ++i)
        {
          speechPlaybacks[i].Interrupt();
        }
        encounter.Play();
      }

      while (encounter.IsPlaying)
      {
        encounter.Tick(Time.deltaTime);
        yield return null;
      }

      encounter.Stop();

      /* Destroy any lingering POIs */
      var lingeringPOIs = mapInstance.navPointCurrent.GetComponentsInChildren<TetraMapPoi>();
      for (int i = 0, max = lingeringPOIs.Length; i < max; ++i)
      {
        Destroy(lingeringPOIs[i].gameObject);
      }

      /* AI Ship removal if killed */
      GameData.session.EncounterHistory.Add(encounter);
      GameData.session.EncounterQueue.Dequeue();

      // Victory is a bit test, so outcomes that combine PlayerVictory with other bits count too;
      // every AI ship on the current nav point, matched by saved hash, is then removed.
      var isPlayerVictorious = (encounter.battleOutcome & BattleOutcome.PlayerVictory) == BattleOutcome.PlayerVictory;
      if (isPlayerVictorious)
      {
        // The loop runs from the end because ReplaceWithLast moves the last ship into slot i.
        // Iterating backwards means no ship gets skipped. The seven parallel lists must stay
        // index-aligned, so all of them are updated together.
        for (int i = mapInstance.aiShipsNavPoint.Count - 1; i >= 0; --i)
        {
          if (mapState.aiShipsNavPoint[i] != mapState.currentNavPointHash)
          {
            continue;
          }

          Destroy(mapInstance.aiShipsTfm[i].gameObject);

          mapInstance.aiShipsTfm.ReplaceWithLast(i);
          mapInstance.aiShipsNavPoint.ReplaceWithLast(i);
          mapInstance.aiShipsSailPhysics.ReplaceWithLast(i);
          mapState.aiShips.ReplaceWithLast(i);
          mapState.aiShipsNavPoint.ReplaceWithLast(i);
          mapState.aiShipsMoveTowardsPlayer.ReplaceWithLast(i);
          mapState.aiShipsHasMetPlayer.ReplaceWithLast(i);
        }
      }
    }

    isInEncounter = false;
    objectInteraction.SetInteractionLayerMask(shipInteractionLayer, guiInteractionLayer);
    objectInteraction.SetPointerLayerMask(shipInteractionLayer, guiInteractionLayer);
    UpdateNewItemVisuals();

    /* Update Game-Over status & trigger */
    if (GameData.session.GetInventoryAmount(Inventory.CargoType.Food) <= 0)
    {
      GameData.session.GameOverReason = PlaythroughGameOverReason.LoseFoodDrained;
      CaptainsCabinSounds.Instance.OnPlayerLost();
      TetraScenes.LoadShipSelection();
      yield break;
    }
    /* Trigger additional narratives */
    else if ((GameData.session.NumNodesPassed % 2) == 0)
    {
      var rng = new TetraMath.Random();
      narrative.engine.NarrativeEngineData narrativeToPlay = null;

      // Ship health is low
      if (GameData.session.ShipHealthAmount < GameParameters.TweakData.alarmingLowShipHealth)
      {
        TryReplaceNarrative(rng, narrativePlayerData.narrativeLowShipHealth, ref narrativeToPlay);
      }

      // Food amount is low
      if (GameData.session.GetInventoryAmount(Inventory.CargoType.Food) < GameParameters.TweakData.alarmingLowFood)
      {
        TryReplaceNarrative(rng, narrativePlayerData.narrativeLowFood, ref narrativeToPlay);
      }

      // Ammo amount is low
      if (GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo) < GameParameters.TweakData.alarmingLowAmmo)
      {
        TryReplaceNarrative(rng, narrativePlayerData.narrativeLowAmmo, ref narrativeToPlay);
      }

      if (narrativeToPlay != null)
      {
        narrativePlayer.Start(narrativeToPlay);
      }
    }
  }

  /// <summary>
  /// Shows the ship's exclamation mark while a new item waits to be equipped, reporting the
  /// reminder each time. Called when a move starts and after the encounter queue is empty.
  /// </summary>
  void UpdateNewItemVisuals()
  {
    var hasNewItemToEquip = GameData.session.HasNewItemToEquip();
    if (hasNewItemToEquip)
    {
      shipExclamationMark.SetActive(true);
      GameData.session.OnRemindToEquip();
    }
    else
    {
      shipExclamationMark.SetActive(false);
    }
  }
}
