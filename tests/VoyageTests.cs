/*
 * Xunit tests that play a voyage the way a player would and then check the shared game session.
 * Each test builds a captain's cabin scene in code with blank placeholder objects and identical
 * six-point map prefabs. It then clicks sea chart points through a pointer raycaster and presses
 * encounter panel buttons by their description text. Encounters are usually put on
 * Session.EncounterQueue before Cabin() is called, so the cabin opens on them. A visit to another
 * scene is acted out by setting that encounter's outcome and calling Cabin() again.
 * GameData.session is static, so the constructor resets it before every test, and the cabin, gui,
 * popup and raycaster fields are refilled on each Cabin() call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using encounters4;
using GameParameters;
using TButt;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tests share one static session and rebuild the scene in every test, so each test relies on
/// the constructor's reset and must not depend on another test having run.
/// </summary>
public class VoyageTests : GameTest
{
    /// <summary>
    /// Lines collected by RecordLog; tests search it for error lines, missing locale strings,
    /// missing narratives and fired audio events.
    /// </summary>
    private readonly List<string> log;

    // Each map prefab's points hash as map hash + 1..6, in this order.
    private static readonly string[] PointNames = { "Entry", "Water", "Open", "Island", "Exit", "Water2" };

    private CaptainsCabinLogic cabin;
    private EncounterGUI gui;
    private GuiPopup sicknessPopup;
    private GvrPointerPhysicsRaycaster raycaster;

    public VoyageTests()
    {
        // Recording starts before the reset and the new voyage, so their messages are in the log
        // too; EveryRowTheChartAndShipsPickBuildsAnEncounter clears it first so it only checks
        // lines from its own calls.
        log = RecordLog();
        // Persistent data is reset and the tutorial marked finished before the playthrough is set
        // up, so every test starts from the same persistent state.
        GameData.session.ResetPersistentData();
        GameData.session.OnFinishedTutorial();
        NewVoyage();
    }

    private static GameDataSession Session
    {
        get { return GameData.session; }
    }

    private static int Amount(Inventory.CargoType type)
    {
        return Session.GetInventoryAmount(type);
    }

    // What the ship select screen does when the player picks a ship and sails.
    private static void NewVoyage()
    {
        GameData.ResetPlaythrough(PlaythroughResetState.Reset);
        Session.PlayerShipId = TetraPlayerShipId.Wreck;
        Session.InitPlaythroughData();
    }

    // A map prefab: entry, open water (None), two water points, an island and the exit. Water2
    // touches only the island, so a ship there can never reach the player's other stops.
    private static GameObject Map(GameObject holder, uint hash, TetraMapType type)
    {
        GameObject map = Child(holder, "Map" + hash);
        TetraMap tetraMap = map.AddComponent<TetraMap>();
        tetraMap.hash = hash;
        tetraMap.mapType = type;
        // The three arrays are indexed like PointNames, so a new point needs an entry in each of
        // them and in PointNames.
        Vector3[] positions = { new Vector3(0, 0, -1), new Vector3(-1, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 0, 0.5f), new Vector3(0, 0, 1.5f), new Vector3(-1, 0, 1.5f) };
        TetraMapNavPointType[] types = { TetraMapNavPointType.Entry, TetraMapNavPointType.Empty, TetraMapNavPointType.Empty, TetraMapNavPointType.Empty, TetraMapNavPointType.Exit, TetraMapNavPointType.Empty };
        TetraMapLocationType[] locations = { TetraMapLocationType.Water, TetraMapLocationType.Water, TetraMapLocationType.None, TetraMapLocationType.Island, TetraMapLocationType.None, TetraMapLocationType.Water };
        TetraMapNavPoint[] points = new TetraMapNavPoint[PointNames.Length];
        for (int i = 0; i < points.Length; i++)
        {
            GameObject go = Child(map, PointNames[i]);
            go.transform.localPosition = positions[i];
            // Each point gets a small sphere collider, which gives the chart pointer something to
            // hit when ClickNavPoint aims at the point.
            go.layer = LayerMask.NameToLayer("IgnorePointerRay");
            go.AddComponent<SphereCollider>().radius = 0.1f;
            points[i] = go.AddComponent<TetraMapNavPoint>();
            points[i].hash = hash + 1 + (uint)i;
            points[i].navPointType = types[i];
            points[i].locationType = locations[i];
            // The graphics component is read from the point's object, not added, and its slots are
            // filled with blank children.
            TetraMapNavPointGfx gfx = go.GetComponent<TetraMapNavPointGfx>();
            gfx.encounter = Child(go, "Encounter");
            gfx.empty = Child(go, "Empty");
            gfx.poi = Child(go, "Poi");
            gfx.visited = Child(go, "Visited");
            gfx.highlight = Child(go, "Highlight");
        }
        // Index 4 is Exit; the exit marker sits on a child of that point.
        Child(points[4].gameObject, "ExitSign").AddComponent<TetraMapExit>();
        // Pairs of PointNames indices: Entry reaches Water and Open, both of those reach Island,
        // Island and Open reach Exit, and Water2 reaches only Island. The Exit is therefore two
        // steps from the Entry.
        int[][] links = { new[] { 0, 1 }, new[] { 0, 2 }, new[] { 1, 3 }, new[] { 2, 3 }, new[] { 3, 4 }, new[] { 2, 4 }, new[] { 5, 3 } };
        for (int i = 0; i < links.Length; i++)
        {
            GameObject go = Child(map, "Link" + i);
            go.AddComponent<LineRenderer>();
            TetraMapNavConnection connection = go.AddComponent<TetraMapNavConnection>();
            connection.hash = hash + 11 + (uint)i;
            connection.p0 = points[links[i][0]];
            connection.p1 = points[links[i][1]];
        }
        return map;
    }

    // The captain's cabin scene: VR setup, sounds, narrative players, the encounter panel, the
    // sickness popup, and the cabin with its sea chart. Art is blank placeholders.
    private void Cabin()
    {
        BuildCommonScene();
        GameObject prefabs = new GameObject("Prefabs");
        // The holder stays inactive, so the provided placeholder objects are inactive in the
        // hierarchy and none of their components run.
        prefabs.SetActive(false);
        // Every ship in the ship table, every encounter icon and the player's ship get a blank
        // object under their prefab name, so the cabin finds something for each name it asks for.
        foreach (ShipTable.ShipTableEntry ship in ShipTable.ships)
        {
            Resources.Provide(ship.displayModelMap, Child(prefabs, "Ship" + ship.shipType));
        }
        foreach (KeyValuePair<EncounterType, string> icon in GameData.encounterTypeIconPrefabLookup)
        {
            Resources.Provide(icon.Value, Child(prefabs, "Icon" + icon.Key));
        }
        Resources.Provide(GameData.PlayerShips[Session.PlayerShipId].prefabNameMap, Child(prefabs, "PlayerShip"));
        Resources.Provide("UIFoodIcon", Child(prefabs, "UIFoodIcon"));
        new GameObject("CaptainsCabinSounds").AddComponent<captainscabin.CaptainsCabinSounds>();

        LineDefinitions lines = new GameObject("LineDefinitions").AddComponent<LineDefinitions>();
        // Empty line and group tables give the narrative players nothing to say, but they still
        // have a definitions object to read.
        lines.lines = new LineDefinitions.Line[0];
        lines.groups = new LineDefinitions.Group[0];
        GameObject narrative = new GameObject("Narrative");
        narrative.AddComponent<narrative.engine.NarrativeEnginePlayerData>();
        narrative.AddComponent<narrative.engine.NarrativeEnginePlayer>();
        narrative.AddComponent<narrative.engine.NarrativeEnginePlayerIdle>();

        GameObject panel = new GameObject("EncounterGUI");
        // The panel is kept inactive while its fields are filled and is activated only at the end,
        // so its components first wake up with every reference already set.
        panel.SetActive(false);
        panel.transform.position = new Vector3(0, 0, 100);
        panel.AddComponent<TetraUi.GuiController>();
        gui = panel.AddComponent<EncounterGUI>();
        gui.icons = panel.AddComponent<GuiIconsLookupTable>();
        gui.regularHeader = Child(panel, "RegularHeader");
        gui.battleWonHeader = Child(panel, "BattleWonHeader");
        gui.glow = Child(panel, "Glow");
        gui.titleText = Child(panel, "Title").AddComponent<TMPro.TextMeshProUGUI>();
        gui.descriptionText = Child(panel, "Description").AddComponent<TMPro.TextMeshProUGUI>();
        gui.boxes = new GameObject[6];
        for (int i = 0; i < gui.boxes.Length; i++)
        {
            gui.boxes[i] = Child(panel, "Box" + i);
            // The boxes are spaced 85 units apart along x.
            gui.boxes[i].transform.localPosition = new Vector3(85 * i, 0, 0);
            gui.boxes[i].AddComponent<Image>();
            Child(gui.boxes[i], "Icon").AddComponent<Image>();
            Child(gui.boxes[i], "Text").AddComponent<TMPro.TextMeshProUGUI>();
        }
        gui.equippables = new GameObject[2];
        for (int i = 0; i < gui.equippables.Length; i++)
        {
            gui.equippables[i] = Child(panel, "Equippable" + i);
            Child(gui.equippables[i], "Image").AddComponent<Image>();
            Child(gui.equippables[i], "Text").AddComponent<TMPro.TextMeshProUGUI>();
        }
        // The Bottom, Left and Right holders each get a button with an icon and a description
        // text; ChoiceButton finds choices by that text.
        GameObject[] holders = { Child(panel, "Bottom"), Child(panel, "Left"), Child(panel, "Right") };
        for (int i = 0; i < holders.Length; i++)
        {
            Child(Button(holders[i], "Button", new Vector3(10, 10, 1)).gameObject, "ButtonIcon").AddComponent<Image>();
            Child(holders[i], "Description/Text").AddComponent<TMPro.TextMeshProUGUI>();
        }
        holders[1].transform.localPosition = new Vector3(-40, 0, 0);
        holders[2].transform.localPosition = new Vector3(40, 0, 0);
        gui.buttonBottom = holders[0];
        gui.buttonLeft = holders[1];
        gui.buttonRight = holders[2];
        gui.bottomResizeHandler = Child(panel, "Filler").AddComponent<LayoutElement>();
        panel.SetActive(true);

        GameObject popup = new GameObject("CrewSicknessGui");
        // The popup stays inactive here; the sickness test expects it to be shown after a sail.
        popup.SetActive(false);
        popup.transform.position = new Vector3(0, 50, 50);
        sicknessPopup = popup.AddComponent<GuiPopup>();
        sicknessPopup.guiController = popup.AddComponent<TetraUi.GuiController>();
        sicknessPopup.description = Child(popup, "Text").AddComponent<TMPro.TextMeshProUGUI>();
        sicknessPopup.button = Button(popup, "Button", new Vector3(10, 10, 1));

        TetraMapGeneratorSettings settings = new GameObject("MapSettings").AddComponent<TetraMapGeneratorSettings>();
        settings.poiPrefabQuestionMark = Child(prefabs, "QuestionMark");
        GameObject maps = Child(prefabs, "Maps");
        GameObject go = new GameObject("CaptainsCabin");
        // As with the panel, the cabin object is activated only after every field is set.
        go.SetActive(false);
        cabin = go.AddComponent<CaptainsCabinLogic>();
        raycaster = Child(go, "Pointer").AddComponent<GvrPointerPhysicsRaycaster>();
        cabin.controllerRaycaster = raycaster;
        cabin.mapTileBase = Child(go, "MapTileBase").transform;
        cabin.mapShip = Child(go, "MapShip").transform;
        cabin.mapFactory = Child(go, "MapFactory").AddComponent<TetraMapFactory>();
        cabin.mapFactory.settings = settings;
        // Three ordinary maps use hashes 1000, 2000 and 3000, and the tutorial, traders' haven and
        // pirate cove maps use 4000, 5000 and 6000. All six share the same layout.
        cabin.mapPrefabs = new[] { Map(maps, 1000, TetraMapType.Invalid), Map(maps, 2000, TetraMapType.Invalid), Map(maps, 3000, TetraMapType.Invalid) };
        cabin.mapPrefabTutorial = Map(maps, 4000, TetraMapType.Tutorial);
        cabin.mapPrefabTradersHaven = Map(maps, 5000, TetraMapType.TradersHaven);
        cabin.mapPrefabPiratesCove = Map(maps, 6000, TetraMapType.PiratesCove);
        cabin.shipExclamationMark = Child(go, "ExclamationMark");
        cabin.crewSicknessGui = sicknessPopup;
        go.SetActive(true);
        // The scene gets two frames to start before the wait below.
        Player.Step(2);
        // After a scene change the chart answers once the fade-in has freed the input.
        Assert.True(StepUntil(() => !TBDaydreamController.disableInteractions));
    }

    /// <summary>
    /// Works on whichever map is current: on map 1000, "Exit" gives 1000 + 1 + 4 = 1005. A name not
    /// in PointNames gives index -1, which is the map hash itself.
    /// </summary>
    private static uint PointHash(string name)
    {
        return Session.MapState.currentHash + 1 + (uint)Array.IndexOf(PointNames, name);
    }

    // Points the controller at a point of the sea chart and clicks, as the player does.
    private void ClickNavPoint(string name)
    {
        // Looks the point up by name among all nav points in the scene; First throws if there is
        // no point with that name.
        GameObject point = UnityEngine.Object.FindObjectsOfType<TetraMapNavPoint>().First(p => p.name == name).gameObject;
        raycaster.transform.position = point.transform.position + Vector3.up;
        // A 90 degree turn about x points the raycaster's forward axis straight down, onto the
        // point one unit below it.
        raycaster.transform.rotation = Quaternion.Euler(90, 0, 0);
        // Two frames let the raycaster update onto the point before the press, and one frame each
        // lets the press and the release register.
        Player.Step(2);
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);
        // The controller turns away from the chart again, as it does to press a panel button.
        raycaster.transform.position = new Vector3(0, 100, 0);
    }

    // Sails to a point and waits until the ship is there (or the next map is loaded).
    private void SailTo(string name)
    {
        // The map hash is read before the click because reaching Exit loads the next map, which
        // changes both currentHash and what PointHash would return.
        uint map = Session.MapState.currentHash;
        uint target = PointHash(name);
        ClickNavPoint(name);
        // The wait ends when the ship is on the target point or when the map has changed. After an
        // exit, currentNavPointHash is on the new map's Entry, not on the Exit.
        Assert.True(StepUntil(() => Session.MapState.currentNavPointHash == target || Session.MapState.currentHash != map), "did not reach " + name);
        // Two more frames let the arrival settle before the caller makes its assertions.
        Player.Step(2);
    }

    private static string Text(GameObject parent, string path)
    {
        return Child(parent, path).GetComponent<TMPro.TextMeshProUGUI>().text;
    }

    private GameObject ChoiceButton(string text)
    {
        // Matches only an active holder whose description starts with the given text; a null text
        // counts as empty, so it never matches a non-empty prefix.
        GameObject holder = new[] { gui.buttonBottom, gui.buttonLeft, gui.buttonRight }
            .FirstOrDefault(h => h.activeSelf && (Text(h, "Description/Text") ?? "").StartsWith(text));
        // Returns the clickable Button child rather than the holder, or null when no holder
        // matches.
        return holder == null ? null : Child(holder, "Button");
    }

    // Waits for the encounter panel to offer one of the choices, then clicks it.
    private void Choose(params string[] texts)
    {
        // The texts are alternatives tried in the order given: when the pirate's choices differ
        // between runs, the first text with an active button wins.
        Func<GameObject> button = () => texts.Select(ChoiceButton).FirstOrDefault(b => b != null);
        // A failed wait names the first text and the panel's title, so it shows which encounter
        // the panel was on.
        Assert.True(StepUntil(() => gui.gameObject.activeSelf && button() != null), "no choice " + texts[0] + " in '" + gui.titleText.text + "'");
        Click(button());
    }

    // The loot boxes the panel shows, as "+12" or "-3".
    private List<string> ShownLoot()
    {
        // Only active boxes count, in box order, so an empty list means the panel shows no loot.
        return gui.boxes.Where(b => b.activeSelf).Select(b => Text(b, "Text")).ToList();
    }

    private static void WaitForScene(string path)
    {
        Assert.True(StepUntil(() => SceneManager.GetActiveScene().path == path), "scene " + path + " not loaded");
    }

    private static EncounterData.EncounterDataEntry Row(int id)
    {
        // Throws if no row has this id, so a renamed or removed row fails at lookup.
        return EncounterData.encounters.First(e => e.id == id);
    }

    [Fact]
    public void SailingPaysFoodAndTheExitLeadsToTheNextMap()
    {
        Cabin();
        // A new voyage starts on the first map's Entry point.
        Assert.Equal(PointHash("Entry"), Session.MapState.currentNavPointHash);
        int food = Amount(Inventory.CargoType.Food);
        // Skeletons are left out of the count, because food cost is looked up by the number of
        // other sailors.
        int sailors = Session.CrewMemberData.Count(c => c.templateID != "skeleton");

        // The exit is not next to the entry: clicking it does nothing.
        ClickNavPoint("Exit");
        Player.Step(30);
        Assert.Equal(PointHash("Entry"), Session.MapState.currentNavPointHash);
        Assert.Equal(food, Amount(Inventory.CargoType.Food));

        SailTo("Open");
        Assert.Equal(1, Session.NumNodesPassed);
        // One sail costs the food cost for that sailor count: with 3 sailors the larder drops by
        // foodCostPerSailor[3].
        Assert.Equal(food - TweakData.foodCostPerSailor[sailors], Amount(Inventory.CargoType.Food));

        uint firstMap = Session.MapState.currentHash;
        SailTo("Exit");
        Assert.Equal(1, Session.NumMapsPassed);
        Assert.Equal(1, Session.MapState.currentMapIndex);
        Assert.NotEqual(firstMap, Session.MapState.currentHash);
        // The next map starts on its own Entry, which PointHash now works out from the new map
        // hash.
        Assert.Equal(PointHash("Entry"), Session.MapState.currentNavPointHash);
    }

    [Fact]
    public void TheLastExitWinsAndAnEmptyLarderLoses()
    {
        Cabin();
        // Three ordinary maps with the two special ones between them; without their voodoo items
        // both are passed by, and the exit of the last map is the end of the world.
        for (int map = 0; map < 3; map++)
        {
            SailTo("Open");
            SailTo("Exit");
        }
        Assert.Equal(3, Session.NumMapsPassed);
        Assert.Equal(3, Session.MapState.currentMapIndex);
        Assert.Equal(PlaythroughGameOverReason.WinReachedEndOfTheWorld, Session.GameOverReason);
        // Winning ends the playthrough and returns to ship selection.
        WaitForScene(TetraScenes.ShipSelection);

        // A fresh voyage and cabin are needed because the won playthrough has ended.
        NewVoyage();
        Cabin();
        // With one food left, the food paid for the first sail drains the larder.
        Session.SetInventoryAmount(Inventory.CargoType.Food, 1);
        SailTo("Open");
        Assert.Equal(PlaythroughGameOverReason.LoseFoodDrained, Session.GameOverReason);
        // The loss is also heard as the 'Lost' audio event fired from the cabin sounds.
        Assert.Contains("Log: MasterAudio: FireCustomEvent 'Lost' at CaptainsCabinSounds", log);
        WaitForScene(TetraScenes.ShipSelection);
    }

    [Fact]
    public void SicknessEndsBehindAPopupThatHoldsTheChart()
    {
        // The captain is made sick for one node before the cabin opens, so the first sail ends the
        // sickness.
        CrewMemberData captain = Session.CrewMemberData.First(c => c.templateID == "captain");
        captain.sickForNumNodes = 1;
        int crew = Session.CrewMemberData.Count;
        Cabin();

        SailTo("Open");
        Assert.True(sicknessPopup.gameObject.activeSelf);
        Assert.Contains(captain.name + " has recovered", sicknessPopup.description.text);
        // The cabin counts as in gameplay while the popup is up, and leaves that state once the
        // popup is closed.
        Assert.True(cabin.IsInGameplay);

        // The chart takes no orders while the popup is up.
        ClickNavPoint("Exit");
        Player.Step(30);
        // The ship is still on Open, the point it sailed to before the popup appeared.
        Assert.Equal(PointHash("Open"), Session.MapState.currentNavPointHash);

        Click(sicknessPopup.button.gameObject);
        Player.Step(2);
        Assert.False(sicknessPopup.gameObject.activeSelf);
        Assert.False(cabin.IsInGameplay);
        // The captain never dies of a fever.
        Assert.Equal(crew, Session.CrewMemberData.Count);
        Assert.Equal(0, captain.sickForNumNodes);
    }

    [Fact]
    public void EveryRowTheChartAndShipsPickBuildsAnEncounter()
    {
        log.Clear();
        // A fixed seed makes every draw in this test the same on every run.
        TetraMath.Random rng = new TetraMath.Random(7);
        // The special maps lie two maps out, where their lurkers sail.
        Session.NumMapsPassed = 2;
        // Ships: every faction on ordinary maps, merchants at the traders' haven, pirates in the
        // cove; met or not.
        var shipSeas = new[]
        {
            (TetraMapType.Invalid, EncounterFaction.Civilian), (TetraMapType.Invalid, EncounterFaction.Navy),
            (TetraMapType.Invalid, EncounterFaction.Pirate), (TetraMapType.TradersHaven, EncounterFaction.Civilian),
            (TetraMapType.PiratesCove, EncounterFaction.Pirate),
        };
        foreach (var (map, faction) in shipSeas)
        {
            foreach (bool met in new[] { false, true })
            {
                // Twenty draws for each map, faction and met combination cover most rows a draw
                // can pick; each row with a ship drawn for that sea must build.
                for (int i = 0; i < 20; i++)
                {
                    EncounterData.EncounterDataEntry row = EncounterUtils.RandomizeShipEncounter(rng, map, faction, met);
                    ShipTable.ShipTableEntry ship = EncounterUtils.RandomizeShip(rng, map, faction);
                    Assert.NotNull(GameData.encounters4Factory.CreateShipEncounter(Session, row, ship.shipType));
                }
            }
        }
        // The Orlogg and ghost ship rows are built directly from their first rows with their own
        // ship types.
        Assert.NotNull(GameData.encounters4Factory.CreateShipEncounter(Session, EncounterData.encounters.First(e => e.encounterType == EncounterType.Orlogg), TetraAiShipType.Orlogg));
        Assert.NotNull(GameData.encounters4Factory.CreateShipEncounter(Session, EncounterData.encounters.First(e => e.encounterType == EncounterType.GhostShip), TetraAiShipType.GhostShip));

        // Points of interest, ports and open-water fill on every kind of map.
        foreach (TetraMapType map in new[] { TetraMapType.Invalid, TetraMapType.Tutorial, TetraMapType.TradersHaven, TetraMapType.PiratesCove })
        {
            // Invalid stands for open-water fill. Ports are drawn everywhere but the cove, and the
            // listed point-of-interest types only on ordinary maps.
            List<EncounterType> types = new List<EncounterType> { EncounterType.Invalid };
            if (map != TetraMapType.PiratesCove)
            {
                types.Add(EncounterType.Port);
            }
            if (map == TetraMapType.Invalid)
            {
                types.AddRange(GameData.encounterTypePoiArray);
            }
            foreach (EncounterType type in types)
            {
                EncounterData.EncounterDataEntry row = EncounterUtils.RandomizeNonShipEncounter(rng, map, type);
                Assert.NotNull(GameData.encounters4Factory.CreateNonShipEncounter(Session, row));
            }
            if (map == TetraMapType.Tutorial || map == TetraMapType.PiratesCove)
            {
                // The special maps' own points of interest, as TetraMapFactory picks them.
                EncounterData.EncounterDataEntry poi = EncounterData.encounters.First(e => e.isPOI && e.mapType == map && e.encounterType != EncounterType.Port);
                // The point's type must also have an icon prefab, since the chart shows one for
                // it.
                Assert.Contains(poi.encounterType, GameData.encounterTypeIconPrefabLookup.Keys);
                Assert.NotNull(GameData.encounters4Factory.CreateNonShipEncounter(Session, poi));
            }
        }
        // Any row that logged an error or asked for a missing locale string fails here, even if it
        // built.
        Assert.DoesNotContain(log, l => l.StartsWith("Error") || l.Contains("Locale: no string"));
        // The cove has no port.
        Assert.Null(EncounterUtils.RandomizeNonShipEncounter(rng, TetraMapType.PiratesCove, EncounterType.Port));

        // A choice that leads to a missing row drops the whole encounter.
        EncounterData.EncounterDataEntry broken = new EncounterData.EncounterDataEntry
        {
            id = 1, encounterType = EncounterType.Info, narrativeEntry = "NoShip_CalmSea", choiceText = "Encounter/CalmSea",
            choiceText1 = "Encounter/ChoiceText/Close", choiceSubEncounter1 = 12345,
        };
        // A factory over this single row cannot resolve 12345, so it returns null and logs the
        // missing id.
        Assert.Null(new EncounterFactory(new[] { broken }).CreateNonShipEncounter(Session, broken));
        Assert.Contains("Error: [EncounterFactory::CreateChoice] missing/invalid encounter id '12345'", log);
    }

    [Fact]
    public void EncounterPicksFollowMeetingMapAndRelease()
    {
        // 200 draws with a fixed seed check rules that must hold for every draw, not just for one.
        TetraMath.Random rng = new TetraMath.Random(11);
        for (int i = 0; i < 200; i++)
        {
            // A pirate that has already met the player only ignores or attacks.
            EncounterType met = EncounterUtils.RandomizeShipEncounter(rng, TetraMapType.Invalid, EncounterFaction.Pirate, true).encounterType;
            Assert.True(met == EncounterType.ShipIgnore || met == EncounterType.ShipAttack, met.ToString());

            EncounterData.EncounterDataEntry cove = EncounterUtils.RandomizeShipEncounter(rng, TetraMapType.PiratesCove, EncounterFaction.Pirate, false);
            Assert.Equal(TetraMapType.PiratesCove, cove.mapType);

            EncounterData.EncounterDataEntry fill = EncounterUtils.RandomizeNonShipEncounter(rng, TetraMapType.Invalid, EncounterType.Invalid);
            // Open-water fill is always a released, non-POI row for ordinary maps.
            Assert.True(fill.isActiveRelease && !fill.isPOI && fill.mapType == TetraMapType.Invalid);

            // Asking for a point-of-interest type gives a row of that type.
            Assert.Equal(EncounterType.LootGold, EncounterUtils.RandomizeNonShipEncounter(rng, TetraMapType.Invalid, EncounterType.LootGold).encounterType);
        }
        // No navy sails the traders' haven.
        Assert.Null(EncounterUtils.RandomizeShipEncounter(rng, TetraMapType.TradersHaven, EncounterFaction.Navy, false));

        // Texts: tags become coloured names; an unknown key comes back as it is.
        string text = EncounterUtils.FormatString(rng, 101, EncounterFaction.Civilian, TetraAiShipType.EasyCivilian, "Encounter/Ship/Civilian/Attack");
        Assert.StartsWith("Captain <color=#35566f>", text);
        Assert.DoesNotContain("{", text);
        // A key with no text comes back unchanged.
        Assert.Equal("No/Such/Key", EncounterUtils.FormatString(rng, 1, EncounterFaction.Invalid, TetraAiShipType.EasyCivilian, "No/Such/Key"));
    }

    [Fact]
    public void AShipThatMayTradeAnswersWithATrade()
    {
        // The pirate's roll: a known pirate trades on a roll from 0.2 to 0.6.
        uint seed = 0;
        float roll;
        do { roll = new TetraMath.Random(++seed).Rand01(); } while (roll < 0.2f || roll >= 0.6f);
        // A civilian with karma 0, and a pirate with karma one below knownPirateIfKarmaBelow,
        // which makes it a known pirate.
        var cases = new[] { (EncounterFaction.Civilian, 0f), (EncounterFaction.Pirate, TweakData.knownPirateIfKarmaBelow - 1f) };
        foreach (var (faction, karma) in cases)
        {
            var encounter = new Encounter { faction = faction, rng = new TetraMath.Random(seed) };
            var trade = new encounters4.playerHuman.EncounterChunkDeltaChange(encounter, new GameStateDelta());
            var ignore = new encounters4.playerHuman.EncounterChunkDeltaChange(encounter, new GameStateDelta());
            // Two outcomes, each mapped to its own chunk, so the assertion can tell which one was
            // chosen.
            var choices = new Dictionary<EncounterOutcome, EncounterChunk[]> { { EncounterOutcome.Trade, new EncounterChunk[] { trade } }, { EncounterOutcome.Ignore, new EncounterChunk[] { ignore } } };
            var choice = new encounters4.playerCommon.EncounterChunkAiChoice(encounter, choices, karma, true);

            // Play makes the choice and Stop ends the chunk; afterwards the encounter's chunk list
            // must be the trade chunk alone.
            choice.Play();
            choice.Stop();

            Assert.Equal(new EncounterChunk[] { trade }, encounter.chunks);
        }
    }

    [Fact]
    public void LootRollsStayInRangeAndALossNeverEmptiesTheLarder()
    {
        // PGold = 1 makes gold certain, so each roll only tests the amount's range.
        LootTable.LootTableEntry table = new LootTable.LootTableEntry { PGold = 1, deltaGoldMin = 2, deltaGoldMax = 5 };
        TetraMath.Random rng = new TetraMath.Random(3);
        HashSet<int> rolled = new HashSet<int>();
        for (int i = 0; i < 200; i++)
        {
            rolled.Add(EncounterUtils.RandomizeLoot(Session, rng, table).inventoryAmount[Inventory.CargoType.Gold]);
        }
        // In 200 rolls every value from 2 to 5 turns up and nothing else, so both ends of the
        // range are included.
        Assert.Equal(new[] { 2, 3, 4, 5 }, rolled.OrderBy(x => x));

        // A loot encounter that only takes 10 food from a larder of 7 takes half, rounded up.
        EncounterData.EncounterDataEntry toll = new EncounterData.EncounterDataEntry
        {
            id = 1, encounterType = EncounterType.Loot, narrativeEntry = "NoShip_Barrels", title = "Encounter/Barrels/Title",
            choiceText = "Encounter/Barrels", choiceText1 = "Encounter/ChoiceText/Take", choiceLocation1 = EncounterGUI.ButtonLocation.Bottom,
            choiceIcon1 = EncounterGUI.ButtonIcon.Loot, choiceSubEncounter1 = 902,
            lootLose = new LootTable.LootTableEntry { PFood = 1, deltaFoodMin = 10, deltaFoodMax = 10 },
        };
        // Seven food against a loss of 10: half of 7 is 3.5, rounded up to 4, which leaves 3.
        Session.SetInventoryAmount(Inventory.CargoType.Food, 7);
        // Queued before the cabin is built, so the cabin opens on this encounter.
        Session.EncounterQueue.Enqueue(new EncounterFactory(new[] { toll, Row(902) }).CreateNonShipEncounter(Session, toll));
        Cabin();
        Choose("Take it");
        Assert.True(StepUntil(() => !Session.EncounterQueue.Any()));
        Assert.Equal(3, Amount(Inventory.CargoType.Food));
    }

    [Fact]
    public void TakingTheLootAddsWhatThePanelShows()
    {
        int gold = Amount(Inventory.CargoType.Gold);
        int crew = Session.CrewMemberData.Count;
        // Two rows are queued; the cabin plays them in order, so the chest comes first and the
        // castaway second.
        Session.EncounterQueue.Enqueue(GameData.encounters4Factory.CreateNonShipEncounter(Session, Row(3)));
        Session.EncounterQueue.Enqueue(GameData.encounters4Factory.CreateNonShipEncounter(Session, Row(5)));
        Cabin();
        Assert.True(StepUntil(() => gui.gameObject.activeSelf));
        Assert.Equal("A chest of gold", gui.titleText.text);
        // Single fails unless exactly one loot box is active; its text such as "+42" parses to 42.
        int shown = int.Parse(ShownLoot().Single());
        Assert.InRange(shown, 40, 45);

        Choose("Take it");
        // One encounter left in the queue means the chest is done and the castaway is next.
        Assert.True(StepUntil(() => Session.EncounterQueue.Count == 1));
        Assert.Equal(gold + shown, Amount(Inventory.CargoType.Gold));
        Assert.Equal(3, Session.EncounterHistory.Single().id);

        // A castaway is shown by his trade's name, and joins the crew.
        Assert.True(StepUntil(() => gui.gameObject.activeSelf && gui.equippables[0].activeSelf));
        // The equippable slot must show a real name, not the raw locale key.
        Assert.DoesNotContain("Shop/Hire/Title", Text(gui.equippables[0], "Text"));
        Choose("Take it");
        Assert.True(StepUntil(() => !Session.EncounterQueue.Any()));
        Assert.Equal(crew + 1, Session.CrewMemberData.Count);
        Assert.False(gui.gameObject.activeSelf);
    }

    [Fact]
    public void ATradeTakesItsPriceOnce()
    {
        // A fixed purse of 30 lets the price be checked exactly.
        Session.SetInventoryAmount(Inventory.CargoType.Gold, 30);
        Session.EncounterQueue.Enqueue(GameData.encounters4Factory.CreateShipEncounter(Session, Row(102), TetraAiShipType.EasyCivilian));
        Cabin();
        Assert.True(StepUntil(() => ChoiceButton("Trade") != null));
        // The price box reads as a negative amount, such as "-6", so negating it gives the price
        // 6.
        int price = -int.Parse(ShownLoot().Single());
        Assert.InRange(price, 5, 8);
        Choose("Trade");
        Assert.True(StepUntil(() => !Session.EncounterQueue.Any()));
        // With a price of 6 the purse ends at 24, so the price was taken once.
        Assert.Equal(30 - price, Amount(Inventory.CargoType.Gold));
    }

    [Fact]
    public void ABattleLoadsItsSceneAndAVictoryReadOnReturnPaysAndSinksTheShip()
    {
        // A saved chart: the player at the entry, a pirate on the water beside it, a navy ship
        // further off; the pirate's point was visited already, so only the ship waits there.
        TetraMapState state = Session.MapState;
        // The saved chart puts the player on map 1000, the first map, at 1001 (Entry).
        state.SetOrderHash(99);
        state.SetCurrentHash(1000, 0);
        state.SetCurrentNavPointHash(1001);
        // 1002 is Water; it is marked visited, so only the pirate waits there.
        state.navPointsVisited.Add(1002);
        // The four ship lists are parallel, one entry per ship at the same index, so each ship
        // adds to all four.
        state.aiShips.Add(ShipTable.ships.First(s => s.shipType == TetraAiShipType.EasyPirate));
        state.aiShipsNavPoint.Add(1002);
        state.aiShipsMoveTowardsPlayer.Add(false);
        state.aiShipsHasMetPlayer.Add(false);
        state.aiShips.Add(ShipTable.ships.First(s => s.shipType == TetraAiShipType.EasyNavy));
        // 1006 is Water2, which only touches Island, so the navy ship cannot come to the player's
        // stops.
        state.aiShipsNavPoint.Add(1006);
        state.aiShipsMoveTowardsPlayer.Add(false);
        state.aiShipsHasMetPlayer.Add(false);
        Cabin();
        Assert.Equal(1001u, state.currentNavPointHash);

        SailTo("Water");
        // Only the first ship, the pirate at Water, has met the player.
        Assert.Equal(new[] { true, false }, state.aiShipsHasMetPlayer);
        // Whether the pirate ignores, attacks or threatens, one button starts the battle.
        Choose("Attack!", "To battle!");
        WaitForScene(TetraScenes.ShipView);
        Assert.True(ShipViewMode.IsInBattle());

        // The battle scene writes its outcome into the waiting encounter, then sails back.
        Session.EncounterQueue.Peek().battleOutcome = BattleOutcome.PlayerVictory;
        int gold = Amount(Inventory.CargoType.Gold);
        Cabin();
        // Back in the cabin, the ship is on the pirate's point, 1002.
        Assert.Equal(1002u, state.currentNavPointHash);
        Assert.True(StepUntil(() => gui.gameObject.activeSelf));
        Assert.Equal("Victory", gui.titleText.text);
        Choose("Arrr!");
        Assert.True(StepUntil(() => !Session.EncounterQueue.Any()));

        // Only a lower bound on gold is checked.
        Assert.True(Amount(Inventory.CargoType.Gold) >= gold + 9);
        // Sunk ships are counted by player ship and then by faction.
        Assert.Equal(1, Session.ShipUnlockData.numShipsSunk[TetraPlayerShipId.Wreck][EncounterFaction.Pirate]);
        // The sunk pirate leaves the chart; the navy ship keeps its own place and meeting.
        Assert.Equal(TetraAiShipType.EasyNavy, state.aiShips.Single().shipType);
        Assert.Equal(new[] { 1006u }, state.aiShipsNavPoint);
        Assert.Equal(new[] { false }, state.aiShipsHasMetPlayer);
        Assert.DoesNotContain(log, l => l.Contains("couldnt find narrative"));
    }

    [Fact]
    public void APortOpensTheShopWithItsTraderAndCountsTheRepairOnReturn()
    {
        // Half health before the port, 0.8 after, so the repair on return is 0.3 of capacity.
        Session.ShipHealthAmount = 0.5f * Session.ShipHealthCapacity;
        Session.EncounterQueue.Enqueue(GameData.encounters4Factory.CreateNonShipEncounter(Session, Row(8)));
        Cabin();
        WaitForScene(TetraScenes.Port);
        // Same checks for the regular port trader's table object, not a copy of it.
        Assert.Same(LootTable.portTraderRegular, Session.portLootTable);

        // Repaired at the port's yard, then back to the cabin.
        Session.ShipHealthAmount = 0.8f * Session.ShipHealthCapacity;
        Cabin();
        Assert.True(StepUntil(() => !Session.EncounterQueue.Any()));
        // Compared to three decimal places.
        Assert.Equal(0.3f, Session.ShipUnlockData.shipRepairHpMax[TetraPlayerShipId.Wreck], 3);
    }

    [Fact]
    public void ASwordFightPaysByTheLevelWonAndNothingOnDefeat()
    {
        // Two fights from the same row, one to be won and one to be lost, so payout and no payout
        // can be told apart.
        Encounter won = GameData.encounters4Factory.CreateNonShipEncounter(Session, Row(7));
        Encounter lost = GameData.encounters4Factory.CreateNonShipEncounter(Session, Row(7));
        Session.EncounterQueue.Enqueue(won);
        Session.EncounterQueue.Enqueue(lost);
        int gold = Amount(Inventory.CargoType.Gold);
        Cabin();
        WaitForScene(TetraScenes.SwordFight);

        // The fight writes its outcome into the waiting encounter, as its end screen does.
        won.swordFightOutcome = SwordFightOutcome.PlayerVictoryLevel2;
        Cabin();
        Assert.True(StepUntil(() => gui.gameObject.activeSelf));
        Assert.Equal("Victory", gui.titleText.text);
        int shown = int.Parse(ShownLoot().Single());
        Assert.InRange(shown, 40, 45);
        Choose("Arrr!");
        // When the lost encounter reaches the head of the queue, the first fight is done and paid.
        Assert.True(StepUntil(() => Session.EncounterQueue.Peek() == lost));
        Assert.Equal(gold + shown, Amount(Inventory.CargoType.Gold));

        // The second fight loads the sword fight scene again before its defeat is written.
        WaitForScene(TetraScenes.SwordFight);
        lost.swordFightOutcome = SwordFightOutcome.PlayerDefeatLevel1;
        Cabin();
        Assert.True(StepUntil(() => gui.gameObject.activeSelf));
        Assert.Equal("Defeat", gui.titleText.text);
        // A defeat shows no loot boxes and, as checked below, pays nothing.
        Assert.Empty(ShownLoot());
        Choose("Arrr!");
        Assert.True(StepUntil(() => !Session.EncounterQueue.Any()));
        Assert.Equal(gold + shown, Amount(Inventory.CargoType.Gold));
        Assert.DoesNotContain(log, l => l.Contains("couldnt find narrative"));
    }

    [Fact]
    public void ARiskyWreckThatFailsStillPaysButSickensASailor()
    {
        // The wreck's own rows, with a table whose risk is certain.
        EncounterData.EncounterDataEntry wreck = Row(6);
        // A copy of row 6's choices and texts, with a gain table of exactly 5 gold and a sickness
        // risk of 1.
        EncounterData.EncounterDataEntry certain = new EncounterData.EncounterDataEntry
        {
            id = wreck.id, encounterType = wreck.encounterType, narrativeEntry = wreck.narrativeEntry, title = wreck.title,
            choiceText = wreck.choiceText, choiceText1 = wreck.choiceText1, choiceLocation1 = wreck.choiceLocation1,
            choiceSubEncounter1 = wreck.choiceSubEncounter1, choiceText2 = wreck.choiceText2, choiceLocation2 = wreck.choiceLocation2,
            choiceSubEncounter2 = wreck.choiceSubEncounter2, choiceSubEncounter3 = wreck.choiceSubEncounter3,
            lootGain = new LootTable.LootTableEntry { PGold = 1, deltaGoldMin = 5, deltaGoldMax = 5, pRiskOfSickness = 1 },
        };
        // The factory knows only the copied row and the rows its choices need.
        EncounterFactory factory = new EncounterFactory(new[] { certain, Row(901), Row(903), Row(904) });
        int gold = Amount(Inventory.CargoType.Gold);
        Session.EncounterQueue.Enqueue(factory.CreateNonShipEncounter(Session, certain));
        Cabin();

        Assert.True(StepUntil(() => ChoiceButton("Search it") != null));
        // The right button's text shows the certain risk as 100.
        Assert.Contains("100", Text(gui.buttonRight, "Description/Text"));
        Choose("Search it");
        Assert.True(StepUntil(() => gui.gameObject.activeSelf && gui.titleText.text == "Bad luck!"));
        // Even the failed search shows and pays the 5 gold.
        Assert.Equal(new[] { "+5" }, ShownLoot());
        Choose("Arrr!");
        Assert.True(StepUntil(() => !Session.EncounterQueue.Any()));
        Assert.Equal(gold + 5, Amount(Inventory.CargoType.Gold));
        // Exactly one crew member is sick afterwards.
        Assert.Single(Session.CrewMemberData, c => c.sickForNumNodes > 0);
    }

    [Fact]
    public void GivingInIsOutOfReachWhenTheTollCannotBePaid()
    {
        // With no food, the navy's toll cannot be paid.
        Session.SetInventoryAmount(Inventory.CargoType.Food, 0);
        Session.EncounterQueue.Enqueue(GameData.encounters4Factory.CreateShipEncounter(Session, Row(112), TetraAiShipType.EasyNavy));
        Cabin();
        Assert.True(StepUntil(() => gui.gameObject.activeSelf));
        Assert.Equal("Give in", Text(gui.buttonLeft, "Description/Text"));
        // The Give in button is shown but disabled.
        Assert.False(Child(gui.buttonLeft, "Button").GetComponent<GuiButton>().GetButtonIsEnabled());

        // Pressing it anyway changes nothing.
        Click(Child(gui.buttonLeft, "Button"));
        // Thirty frames give a wrongly accepted press time to show in the panel, queue or larder.
        Player.Step(30);
        Assert.True(gui.gameObject.activeSelf);
        Assert.Single(Session.EncounterQueue);
        Assert.Equal(0, Amount(Inventory.CargoType.Food));

        // Battle stays open, and it loads the ship view scene.
        Choose("To battle!");
        WaitForScene(TetraScenes.ShipView);
    }
}
