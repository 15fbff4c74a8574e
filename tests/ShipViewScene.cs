using System;
using System.Collections.Generic;
using System.Reflection;
using encounters4;
using shipview;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using static GameTest;

/// <summary>
/// Builds the ship view scene as the engine would load it: one root object holding SceneBuilder,
/// Ship, Crew, ShipInteraction (with the pointer raycaster), ShipViewGameObjects, sounds, tracking
/// and tooltips; its children "Ship" (CrewHolder, RoomHighlight, MissTransforms), "EnemyShip"
/// (LoadedShipPlaceholder, Canvas/ProgressMeter, FXShipTrail) and "CannonAim"; the settings and
/// prefab singletons; the room templates (RoomRepository); ShipViewGameLogic with its health bar
/// and popups. Prefabs that the game loads from Resources (crew models, enemy ships, cannon
/// definitions) and those the scene links (ShipViewPrefabs) are blank placeholders with the child
/// names the code looks for. The player ship scene (the hull name) gets its "ShipGroup" root when
/// it loads. Build steps frames until SceneBuilder reports the scene ready.
/// </summary>
public static class ShipViewScene
{
    /// <summary>What to build; the defaults give a battle after the tutorial against EasyPirate.</summary>
    public class Setup
    {
        public ShipViewMode.Mode mode = ShipViewMode.Mode.Battle;
        public bool playedTutorial = true;
        public TetraAiShipType enemy = TetraAiShipType.EasyPirate;
        /// <summary>Rows of the layout from the top (deck) row down; null cells are outside the ship (None).</summary>
        public ShipLayout.RoomDefinition?[][] rows = DefaultRows();
        /// <summary>Crew in the session; the first is the captain.</summary>
        public List<CrewMemberData> crew = new List<CrewMemberData> {
            new CrewMemberData { templateID = "captain", name = "Cap", assignedRoom = 1, health = 1f },
            new CrewMemberData { templateID = "powderMonkey", name = "Pow", assignedRoom = 0, health = 1f },
        };
        public int ammo = 10;
    }

    public class Built
    {
        public GameObject root;
        public SceneBuilder builder;
        public Ship ship;
        public Crew crew;
        public ShipInteraction interaction;
        public ShipViewSettings settings;
        public ShipViewPrefabs prefabs;
        public ShipViewGameLogic logic;
        public EnemyShip enemy;
        public EnemyShipSimulationAI enemyAI;
        public GvrPointerPhysicsRaycaster raycaster;
        /// <summary>Errors and exceptions logged while building and after; tests expect none.</summary>
        public List<string> errors;
        /// <summary>The inactive holder of the placeholder prefabs.</summary>
        public GameObject prefabHolder;
    }

    public static ShipLayout.RoomDefinition Room(RoomType type, bool onDeck = false, bool hasLadder = false)
    {
        return new ShipLayout.RoomDefinition { type = type, onDeck = onDeck, hasLadder = hasLadder };
    }

    /// <summary>
    /// Deck: cannon room (two regular cannons), ship's wheel, medbay (intruders enter and leave
    /// there). Below: ammo hold, captain's cabin (ladder up), food hold.
    /// </summary>
    public static ShipLayout.RoomDefinition?[][] DefaultRows()
    {
        var cannon = Room(RoomType.Cannon, onDeck: true);
        cannon.cannonType = Inventory.CannonType.Regular_E_Regular;
        var medbay = Room(RoomType.Medbay, onDeck: true);
        medbay.intruderEntry = true;
        medbay.intruderExit = true;
        return new[] {
            new ShipLayout.RoomDefinition?[] { cannon, Room(RoomType.ShipsWheel, onDeck: true), medbay },
            new ShipLayout.RoomDefinition?[] { Room(RoomType.CargoAmmo), Room(RoomType.CaptainsCabin, hasLadder: true), Room(RoomType.CargoFood) },
        };
    }

    public static Built Build(Setup setup = null)
    {
        setup = setup ?? new Setup();
        var built = new Built { errors = new List<string>() };
        List<string> errors = built.errors;
        // The game's static start logs its own missing prefab first; errors count from here.
        GameData.session.ResetPersistentData();
        Application.logMessageReceived += (text, trace, type) => {
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) {
                errors.Add(text);
            }
        };

        // Rolls (enemy crew, manoeuvres, hits) repeat from run to run.
        UnityEngine.Random.InitState(7);

        // Session as the voyage leaves it on entering the scene.
        GameData.session.ResetPersistentData();
        if (setup.playedTutorial) {
            GameData.session.OnFinishedTutorial();
        }
        GameData.session.PlayerShipId = TetraPlayerShipId.SeaLion;
        GameData.session.SetCrewMemberData(setup.crew);
        GameData.session.ChangeInventoryAmount(Inventory.CargoType.Ammo, setup.ammo - GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo));
        if (setup.mode == ShipViewMode.Mode.Battle && setup.playedTutorial) {
            GameData.session.EncounterQueue.Clear();
            GameData.session.EncounterQueue.Enqueue(new Encounter { shipType = setup.enemy, session = GameData.session });
        }
        ShipViewMode.ChangeMode(setup.mode);

        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        built.prefabHolder = holder;

        // Settings and prefab singletons (settingsToInstantiate).
        var settingsGo = Child(holder, "ShipViewSettings");
        var settings = settingsGo.AddComponent<ShipViewSettings>();
        FillSettings(settings);
        var prefabsGo = Child(holder, "ShipViewPrefabs");
        var prefabs = prefabsGo.AddComponent<ShipViewPrefabs>();
        FillPrefabs(prefabs, holder);
        built.settings = settings;
        built.prefabs = prefabs;

        ProvideResources(holder);

        // The player ship's definition is not shipped either: the scene's fallback holds it.
        var definitionGo = Child(holder, "ShipDefinitionSeaLion");
        var layout = definitionGo.AddComponent<ShipLayout>();
        var definition = definitionGo.GetComponent<ShipDefinition>() ?? definitionGo.AddComponent<ShipDefinition>();
        definition.hull = ShipDefinition.ShipHull.ShipSeaLion;
        definition.shipId = TetraPlayerShipId.SeaLion;
        layout.bottomLeft = new ShipLayout.Location(0, setup.rows.Length - 1);
        layout.rooms = new ShipLayout.RoomDefinition[ShipLayout.maxColumns * ShipLayout.maxRows];
        for (int row = 0; row < setup.rows.Length; row++) {
            for (int column = 0; column < setup.rows[row].Length; column++) {
                if (setup.rows[row][column].HasValue) {
                    layout.SetRoom(new ShipLayout.Location(column, row), setup.rows[row][column].Value);
                }
            }
        }

        // The player ship scene holds the ShipGroup with its room anchor.
        SceneManager.sceneLoaded += (scene, mode) => {
            if (scene.name == definition.GetSceneName()) {
                var group = new GameObject("ShipGroup");
                Child(Child(group, "Ship"), "RoomAnchor");
                SceneManager.MoveGameObjectToScene(group, scene);
            }
        };

        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.gameObject.tag = "MainCamera";

        // Room templates: one child per room type, each with its look variations.
        var repositoryGo = new GameObject("RoomRepository");
        foreach (RoomType type in Enum.GetValues(typeof(RoomType))) {
            var template = Child(repositoryGo, type.ToString());
            Child(template, "Room");
            Child(template, "RoomDestroyed");
            Child(template, "RoomDeck");
            Child(template, "RoomDeckDestroyed");
        }
        repositoryGo.AddComponent<RoomRepository>();

        // The root of the scene, built inactive so its scripts wake in the engine's order.
        var root = new GameObject("ShipView");
        root.SetActive(false);
        built.root = root;
        var playerShip = Child(root, "Ship");
        Child(playerShip, "CrewHolder");
        Child(playerShip, "RoomHighlight");
        var miss = Child(playerShip, "MissTransforms");
        Child(miss, "Miss0").transform.localPosition = new Vector3(-10, 0, 10);
        Child(miss, "Miss1").transform.localPosition = new Vector3(10, 0, 10);
        var enemyShip = Child(root, "EnemyShip");
        enemyShip.transform.localPosition = new Vector3(0, 0, 60);
        Child(enemyShip, "LoadedShipPlaceholder");
        Meter(Child(enemyShip, "Canvas"), "ProgressMeter");
        Child(enemyShip, "FXShipTrail");
        var aim = Child(root, "CannonAim");
        Child(aim, "Gradient").AddComponent<SpriteRenderer>();
        aim.AddComponent<CannonAim>();

        root.AddComponent<ShipViewGameObjects>();
        var builder = root.AddComponent<SceneBuilder>();
        builder.settingsToInstantiate = new[] { settingsGo, prefabsGo };
        builder.fallbackShipDefinition = definitionGo;
        built.builder = builder;
        built.ship = root.AddComponent<Ship>();
        built.crew = root.AddComponent<Crew>();
        built.raycaster = root.AddComponent<GvrPointerPhysicsRaycaster>();
        built.interaction = root.AddComponent<ShipInteraction>();
        root.AddComponent<ShipViewSounds>();
        root.AddComponent<ShipViewTracking>();
        root.AddComponent<TooltipManager>();

        // Battle logic with its health bar and popups.
        // Its bar wakes before it: the setter of PlayerHealth draws on it in its Awake.
        var logicGo = new GameObject("ShipViewGameLogic");
        Meter(Child(Child(logicGo, "ShipHealth"), "Canvas"), "ProgressMeter");
        var gui = Child(logicGo, "GUI");
        Popup(gui, "GuiBattleWonSimple");
        Popup(gui, "GuiBattleWonRenard");
        Popup(gui, "GuiMarooned");
        built.logic = logicGo.AddComponent<ShipViewGameLogic>();

        // Floating hit texts.
        var hitGui = new GameObject("HitDamageGUI").AddComponent<HitDamageGUI>();
        hitGui.hitGuiHolder = hitGui.transform;
        hitGui.theGuiPrefab = Child(holder, "HitText");
        Child(hitGui.theGuiPrefab, "Text").AddComponent<TextMeshProUGUI>();
        Child(hitGui.theGuiPrefab, "Shadow").AddComponent<TextMeshProUGUI>();

        // The scene wakes inside a frame, so the additive ship scene loads at its end, after
        // every Awake, as the engine does.
        var loader = new GameObject("SceneLoad").AddComponent<ActivateOnUpdate>();
        loader.targets = new[] { root };
        for (int i = 0; i < 10 && !SceneBuilder.SceneIsReady; i++) {
            Player.Step(1);
        }
        Player.Step(1);
        built.enemy = EnemyShip.GetInstance();
        built.enemyAI = root.GetComponent<EnemyShipSimulationAI>();
        return built;
    }

    /// <summary>Activates the scene objects from within a frame.</summary>
    public class ActivateOnUpdate : MonoBehaviour
    {
        public GameObject[] targets;

        void Update()
        {
            for (int i = 0; i < targets.Length; i++) {
                targets[i].SetActive(true);
            }
            Destroy(gameObject);
        }
    }

    static GameObject Meter(GameObject parent, string name)
    {
        var go = Child(parent, name);
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        go.AddComponent<ProgressMeter>();
        return go;
    }

    static void Popup(GameObject parent, string name)
    {
        var go = Child(parent, name);
        go.AddComponent<GuiPopup>().guiController = go.AddComponent<TetraUi.GuiController>();
    }

    static void FillSettings(ShipViewSettings settings)
    {
        // Curves are set in the scene; a straight 0..1 line stands in for each.
        foreach (FieldInfo field in typeof(ShipViewSettings).GetFields()) {
            if (field.FieldType == typeof(AnimationCurve) && field.GetValue(settings) == null) {
                field.SetValue(settings, AnimationCurve.Linear(0, 0, 1, 1));
            }
        }
        settings.enemyShipDistanceMin = 40;
        settings.enemyShipDistanceMax = 60;
        settings.enemyShipLaneBehind = -20;
        settings.enemyShipLaneAligned = 0;
        settings.enemyShipLaneAhead = 20;
    }

    static void FillPrefabs(ShipViewPrefabs prefabs, GameObject holder)
    {
        // Effects are blank objects with one particle system, as the code reads its duration.
        foreach (FieldInfo field in typeof(ShipViewPrefabs).GetFields()) {
            if (field.FieldType == typeof(GameObject)) {
                var go = Child(holder, field.Name);
                Child(go, "Particles").AddComponent<ParticleSystem>();
                field.SetValue(prefabs, go);
            }
        }
        prefabs.voodooPrefabs = new GameObject[0];
        Child(prefabs.mortarClusterGlowFX, "Glow").AddComponent<ParticleSystem>();
        prefabs.intruder = CrewModel(holder, "Intruder");
        prefabs.intruderSkeleton = CrewModel(holder, "IntruderSkeleton");
        Child(prefabs.customizeRoomButton, "Cog");

        var repair = Child(holder, "GuiRepairProgress");
        Child(repair, "Wrench");
        Meter(repair, "ProgressMeter");
        repair.AddComponent<RepairMeter>();
        prefabs.guiRepairProgress = repair;

        var cargo = Child(holder, "StationCargoDisplay");
        Child(cargo, "CargoCannonIcon");
        Child(cargo, "CargoFoodIcon");
        Child(cargo, "CargoGoldIcon");
        cargo.AddComponent<VisualCargoDisplay>();
        prefabs.stationCargoDisplay = cargo;

        var wheel = Child(holder, "StationShipsWheel");
        Child(Child(wheel, "ActiveIndicator"), "TurnPivot");
        prefabs.stationShipsWheel = wheel;

        var tooltip = Child(holder, "Tooltip");
        tooltip.AddComponent<CanvasGroup>();
        var image = Child(tooltip, "Image");
        image.AddComponent<RectTransform>();
        Child(image, "Text").AddComponent<TextMeshProUGUI>();
        tooltip.AddComponent<Tooltip>();
        prefabs.tooltip = tooltip;
        // The tutorial's tooltip is the same kind of prefab.
        prefabs.tutorialTooltip = tooltip;

        // The room customization popup is opened in management mode only.
        prefabs.customizeRoomGui.SetActive(false);
    }

    static GameObject CrewModel(GameObject holder, string name)
    {
        var go = Child(holder, name);
        // The body collider that the pointer's ray picks the member by.
        go.layer = LayerMask.NameToLayer("SelectableObject");
        var body = go.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 0.9f, 0);
        body.size = new Vector3(0.6f, 1.8f, 0.6f);
        var model = Child(go, "Model");
        model.AddComponent<Animator>();
        model.AddComponent<AnimationCallbacks>();
        Child(model, "Mesh").AddComponent<MeshRenderer>();
        var hand = model;
        foreach (string part in "Root/Hips/Spine/RightShoulder/RightArm/RightForeArm/RightHand/Bucket".Split('/')) {
            hand = Child(hand, part);
        }
        var ring = Child(Child(go, "CharHealth"), "Ring");
        ring.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        ring.AddComponent<HealthMeterTransition>();
        Child(go, "DudeGraphicsHighlighted");
        Child(go, "DudeGraphicsSelected");
        Child(go, "FXSpeedTrail");
        return go;
    }

    static void ProvideResources(GameObject holder)
    {
        foreach (var entry in GameParameters.CrewTable.crew) {
            Resources.Provide(ShipViewResourceManager.pathCrew + "/" + entry.displayModel, CrewModel(holder, entry.displayModel));
        }
        foreach (var entry in GameParameters.ShipTable.ships) {
            string path = ShipViewResourceManager.pathEnemyShips + "/" + entry.displayModelShipView;
            if (Resources.Load<GameObject>(path) != null) {
                continue;
            }
            var ship = Child(holder, entry.displayModelShipView);
            var cannons = Child(ship, "Cannons");
            Child(cannons, "Cannon0").transform.localPosition = new Vector3(-3, 1, 0);
            Child(cannons, "Cannon1").transform.localPosition = new Vector3(3, 1, 0);
            Child(ship, "SeaMonsterRamPoint");
            Child(ship, "HPHolder").transform.localPosition = new Vector3(0, 8, 0);
            Child(ship, "GraphicsHolder");
            // The model's hull collider, which the player's aim ray must meet for a shot to hit.
            var hull = Child(ship, "Hull");
            hull.layer = LayerMask.NameToLayer("Enemy");
            hull.tag = "Hull";
            hull.AddComponent<BoxCollider>().size = new Vector3(16, 8, 4);
            Resources.Provide(path, ship);
        }
        foreach (string name in new[] { "Regular", "HeavyDuty", "Mega", "Fire", "Mortar", "SailSlasher", "Shotgun", "Bait", "MachineGun" }) {
            var go = Child(holder, name);
            var definition = go.AddComponent<CannonDefinition>();
            definition.cannonPrefab = CannonModel(holder, "Cannon" + name);
            definition.cannonballPrefab = Child(holder, "Cannonball" + name);
            definition.cannonballPrefab.AddComponent<Cannonball>();
            Resources.Provide(ShipViewResourceManager.pathCannonDefinitions + "/" + name, go);
        }
    }

    static GameObject CannonModel(GameObject holder, string name)
    {
        var go = Child(holder, name);
        Child(go, "CannonActive").AddComponent<Animator>();
        Child(go, "CannonDestroyed1");
        Child(go, "CannonDestroyed2");
        Meter(go, "GUIReloadCannonMeter");
        Child(go, "SpawnCannonball").AddComponent<LineRenderer>();
        Child(go, "SpreadVisualizer").AddComponent<MeshRenderer>();
        go.AddComponent<VisualCannon>();
        return go;
    }
}
