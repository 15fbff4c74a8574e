/*
 * Runs the port scene end to end: buying from the shop, repairing the hull, the tutorial port,
 * leaving for other scenes and hiring from the recruitment board. AtPort has to run before
 * BuildShop: it resets the shared GameData.session, picks the ship, sets the gold, queues an
 * encounter and sets the port's loot table. BuildShop then builds every scene object under an
 * inactive root, assigns the Shop's fields, runs an optional hook, activates the root and steps
 * once. Tests click colliders by name and check session amounts, popup texts, the log captured in
 * the constructor, and the events kept by a Recorder that SetTracker installs and Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EvbeDex;
using GameParameters;
using narrative.engine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PortTests : GameTest
{
    /// <summary>
    /// The log lines captured for this instance, compared as formatted strings such as "Log:
    /// MasterAudio: PlaySound '...'".
    /// </summary>
    readonly List<string> log;

    public PortTests()
    {
        log = RecordLog();
    }

    public override void Dispose()
    {
        // The tracker is reset to null before the base cleanup runs.
        SetTracker(null);
        base.Dispose();
    }

    /// <summary>Keeps every submitted event with its parameters.</summary>
    sealed class Recorder : Tracking.Tracker, Tracking.TrackingEvent
    {
        public readonly List<Dictionary<string, string>> events = new List<Dictionary<string, string>>();

        public Tracking.TrackingEvent Track(string eventName)
        {
            // Each Track call starts a new dictionary that holds the event name under the key
            // "event".
            events.Add(new Dictionary<string, string> { { "event", eventName } });
            return this;
        }

        Tracking.TrackingEvent Add(string name, object value)
        {
            // Writes into the last tracked event, so Track must come first; with no events, the
            // index -1 throws. InvariantCulture formats floats with '.' and bools as "True" or
            // "False", and a repeated name overwrites the earlier value.
            events[events.Count - 1][name] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            return this;
        }

        public Tracking.TrackingEvent AddParameter(string name, string value) { return Add(name, value); }
        public Tracking.TrackingEvent AddParameter(string name, int value) { return Add(name, value); }
        public Tracking.TrackingEvent AddParameter(string name, float value) { return Add(name, value); }
        public Tracking.TrackingEvent AddParameter(string name, double value) { return Add(name, value); }
        public Tracking.TrackingEvent AddParameter(string name, bool value) { return Add(name, value); }
        /// <summary>
        /// Nothing happens on submit, because each event is recorded as soon as Track is called.
        /// </summary>
        public void Submit() { }

        public Dictionary<string, string> Last(string eventName)
        {
            // Returns the latest event with this name; Enumerable.Last throws
            // InvalidOperationException when none was tracked.
            return events.Last(e => e["event"] == eventName);
        }
    }

    // ---------------------------------------------------------------- the voyage and the scene

    /// <summary>
    /// A voyage on the Sea Lion that has reached a port: as EncounterChunkGotoPort leaves it, the
    /// port encounter is queued and the port's loot table is in the session. Progress starts
    /// fresh, before the tutorial unless asked otherwise.
    /// </summary>
    static GameDataSession AtPort(LootTable.LootTableEntry loot, int gold, bool playedTutorial = false)
    {
        GameDataSession session = GameData.session;
        // The tutorial is marked finished only after the reset, so both cases start from fresh
        // progress.
        session.ResetPersistentData();
        if (playedTutorial) {
            session.OnFinishedTutorial();
        }
        GameData.ResetPlaythrough(PlaythroughResetState.Reset);
        // The ship is chosen before InitPlaythroughData, so the playthrough is initialised for the
        // Sea Lion.
        session.PlayerShipId = TetraPlayerShipId.SeaLion;
        session.InitPlaythroughData();
        // Gold is set after the playthrough is initialised, so the amount passed in is what the
        // shop sees.
        session.SetInventoryAmount(Inventory.CargoType.Gold, gold);
        // An empty encounter in the queue is enough for the shop to see a port encounter in
        // progress; with the queue cleared, Shop logs an error, as
        // PortReachedWithoutAnEncounterRollsARandomPortOffer expects.
        session.EncounterQueue.Enqueue(new encounters4.Encounter());
        // The loot table may be null, as in the test that rolls a random offer.
        session.portLootTable = loot;
        return session;
    }

    /// <summary>A loot table that offers only what is set on it (a port without food is the tutorial's).</summary>
    static LootTable.LootTableEntry Offer(int food = 0, int spells = 0)
    {
        // PFood and PMagicItem are 1 when an amount is given and 0 otherwise; min and max are
        // equal, so Offer(food: 10) always stocks exactly 10 food.
        return new LootTable.LootTableEntry {
            PFood = food > 0 ? 1 : 0, deltaFoodMin = food, deltaFoodMax = food,
            PMagicItem = spells > 0 ? 1 : 0, deltaMagicItemMin = spells, deltaMagicItemMax = spells,
        };
    }

    static GameObject Go(string name, Transform parent, Vector3 position)
    {
        var go = new GameObject(name);
        if (parent != null) {
            // SetParent with false keeps the local values, and the world position is set
            // afterwards, so the given position holds even under a scaled parent such as the
            // board's canvas.
            go.transform.SetParent(parent, false);
        }
        go.transform.position = position;
        return go;
    }

    /// <summary>An object the pointer can pick: on the selectable layer, with a box collider.</summary>
    static GameObject Clickable(string name, Transform parent, Vector3 position, float size)
    {
        GameObject go = Go(name, parent, position);
        go.layer = LayerMask.NameToLayer("SelectableObject");
        // Size is in local units: under the board's canvas, scaled by 0.01, a size of 50 gives a
        // box 0.5 units wide in the world.
        go.AddComponent<BoxCollider>().size = Vector3.one * size;
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent)
    {
        return Go(name, parent, parent.position).AddComponent<TextMeshProUGUI>();
    }

    static GuiButton Button(string name, Transform parent, Vector3 position, float size)
    {
        GameObject go = Clickable(name, parent, position, size);
        go.AddComponent<Image>();
        Text("Text", go.transform);
        // GuiButton is added last, after the Image and the child text already exist on the object.
        return go.AddComponent<GuiButton>();
    }

    /// <summary>The item popup: texts, image, five stat rows of five dots, and the buy and close buttons below it.</summary>
    static InspectShopItemPopup Popup(string name, Transform parent, Vector3 position, float spacing)
    {
        GameObject go = Go(name, parent, position);
        var popup = go.AddComponent<InspectShopItemPopup>();
        popup.itemName = Text("Name", go.transform);
        popup.type = Text("Type", go.transform);
        popup.descriptionText = Text("Description", go.transform);
        popup.image = Go("Image", go.transform, position).AddComponent<Image>();
        // The buy button sits spacing below the popup, and the close button sits spacing below and
        // spacing to the right; both colliders are spacing / 4 wide, so 0.25 for the shop popup.
        popup.buyButton = Button("Buy", go.transform, position + Vector3.up * -spacing, spacing / 4);
        popup.closeButton = Button("Close", go.transform, position + new Vector3(spacing, -spacing, 0), spacing / 4);
        popup.solidBlob = new Sprite();
        popup.hollowBlob = new Sprite();
        popup.stats = new GameObject[5];
        // Five stat rows, each with a heading and five dot images.
        for (int i = 0; i < popup.stats.Length; i++) {
            GameObject stat = Go("Stat" + i, go.transform, position);
            Text("Heading", stat.transform);
            for (int j = 0; j < 5; j++) {
                Go("Dot" + j, stat.transform, position).AddComponent<Image>();
            }
            popup.stats[i] = stat;
        }
        return popup;
    }

    /// <summary>A narrative of one line whose sound is named after the narrative, so the log tells which one played.</summary>
    static NarrativeEngineData Narrative(string id)
    {
        var narrative = ScriptableObject.CreateInstance<NarrativeEngineData>();
        // The single speech node's guid equals startNodeGuid, so the narrative starts on it, and
        // its one line's audio is the id, which is why the log reads PlaySound
        // 'narrativeShopKeeperBuyFood'.
        narrative.name = narrative.id = narrative.startNodeGuid = id;
        narrative.choiceNodes = new List<NarrativeEngineNodeChoice>();
        narrative.connections = new List<NarrativeEngineConnection>();
        narrative.speechNodes = new List<NarrativeEngineNodeSpeech> {
            new NarrativeEngineNodeSpeech { guid = id, lines = new List<NarrativeEngineLine> {
                new NarrativeEngineLine { audio = id, randomWeight = 1, markers = new List<float>(), triggerIds = new List<string>() },
            } },
        };
        return narrative;
    }

    static InteractiveObject Station(string name, Vector3 position)
    {
        // Stations are 0.5-unit clickables, each with a Highlight child at the same position.
        GameObject go = Clickable(name, null, position, 0.5f);
        Go("Highlight", go.transform, position);
        return go.AddComponent<InteractiveObject>();
    }

    /// <summary>
    /// The port scene: camera and VR set-up, sounds, the shopkeeper's narrative player, the Shop
    /// with its popup and nine shelf slots (the largest port offer fills nine), the exits and the
    /// repair station. The shelf visuals have no prefabs, so each item shows as a label. The
    /// camera is at the origin; everything the pointer picks lies ahead along z.
    /// </summary>
    static Shop BuildShop(Action<Shop> addToScene = null)
    {
        var camera = Go("Main Camera", null, Vector3.zero);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var pointer = new GameObject("GvrControllerPointer");
        // The pointer stays inactive because it serves CommonSceneSetup as a prefab and is never
        // used directly.
        pointer.SetActive(false);
        Go("Laser", pointer.transform, Vector3.zero).AddComponent<GvrLaserPointer>();
        pointer.AddComponent<GvrTrackedController>();
        pointer.AddComponent<CommonSceneSetup.FakeArmModel>();
        var setup = new GameObject("CommonSceneSetup");
        // The setup object stays inactive while its children and component are added, so
        // CommonSceneSetup's Awake runs only on SetActive(true), with controllerPointerPrefab
        // already set.
        setup.SetActive(false);
        // Builds VRSetup, LoadingScreen, Canvas and Text as a chain of children at the origin,
        // ending in a localized text.
        GameObject loadingText = Go("Text", Go("Canvas", Go("LoadingScreen", Go("VRSetup", setup.transform, Vector3.zero).transform, Vector3.zero).transform, Vector3.zero).transform, Vector3.zero);
        loadingText.AddComponent<TextMeshProUGUI>();
        loadingText.AddComponent<LocalizedText>();
        setup.AddComponent<CommonSceneSetup>().controllerPointerPrefab = pointer;
        setup.SetActive(true);

        new GameObject("UiSounds").AddComponent<UiSounds>();
        var speech = new GameObject("Narrative");
        speech.AddComponent<LineDefinitions>().lines = new LineDefinitions.Line[0];
        speech.AddComponent<NarrativeEnginePlayerData>();
        speech.AddComponent<NarrativeEnginePlayer>();

        var visuals = new GameObject("ShopItems");
        visuals.AddComponent<ShopItemVisuals>().items = new ShopItemVisuals.Entry[0];
        // The empty visuals are provided under the resource path Shop/ShopItems.
        Resources.Provide("Shop/ShopItems", visuals);

        var root = new GameObject("Shop");
        // The root stays inactive until the popup, slots, stations, narratives and hook are all in
        // place, so Shop's Awake and OnEnable see the finished set-up when the root is activated.
        root.SetActive(false);
        root.AddComponent<GvrPointerPhysicsRaycaster>();
        Popup("InspectShopItemPopup", root.transform, new Vector3(0, -3, 5), 1f);
        GameObject items = Go("Items", root.transform, Vector3.zero);
        for (int i = 0; i < 9; i++) {
            // Slots run from x -4.8 to 4.8 in steps of 1.2 at z 5, so slot 0 is at -4.8 and slot 8
            // at 4.8.
            GameObject slot = Go("Slot" + i, items.transform, new Vector3(-4.8f + 1.2f * i, 0, 5));
            // The two-digit names Collider00 to Collider08 match the format ClickSlot searches
            // for.
            Clickable("Collider" + i.ToString("00"), slot.transform, slot.transform.position, 0.5f);
            Go("Highlight", slot.transform, slot.transform.position);
        }
        var shop = root.AddComponent<Shop>();
        shop.toShip = Station("ToShip", new Vector3(0, 3, 5));
        shop.toCabin = Station("ToCabin", new Vector3(2, 3, 5));
        shop.repair = Station("Repair", new Vector3(-2, 3, 5));
        // Every public field of type NarrativeEngineData gets a narrative named after the field,
        // so the played sound in the log names the field that played.
        foreach (FieldInfo field in typeof(Shop).GetFields().Where(f => f.FieldType == typeof(NarrativeEngineData))) {
            field.SetValue(shop, Narrative(field.Name));
        }
        if (addToScene != null) {
            // The hook runs while the root is still inactive, so whatever it adds is in place
            // before the Shop starts.
            addToScene(shop);
        }
        root.SetActive(true);
        // One step lets the Shop start and stock its shelves before the test reads the slots.
        Player.Step(1);
        return shop;
    }

    /// <summary>
    /// The recruitment board of the port: four posters on a world-space canvas (small units, as
    /// the posters' hover offset assumes) and the popup prefab, placed behind the camera.
    /// </summary>
    static RecruitmentBoard BuildBoard()
    {
        var board = new GameObject("RecruitmentBoard");
        // The board stays inactive until its posters, sprites and popup prefab are assigned.
        board.SetActive(false);
        Go("PopupHolder", board.transform, new Vector3(0, 0, 10));
        GameObject canvas = Go("HireCrewMemeberCanvas", board.transform, new Vector3(0, -6, 5));
        // At scale 0.01 the poster colliders of size 50 are 0.5 units in the world; the posters
        // stand at x -3, -1.5, 0 and 1.5, at y -6 and z 5.
        canvas.transform.localScale = Vector3.one * 0.01f;
        for (int i = 0; i < 4; i++) {
            Clickable("CrewMember" + (i + 1), canvas.transform, new Vector3(-3 + 1.5f * i, -6, 5), 50f).AddComponent<Image>();
        }
        var sprites = board.AddComponent<CrewPosterSprites>();
        sprites.carpenter = new Sprite();
        sprites.powderMonkey = new Sprite();
        sprites.runner = new Sprite();
        sprites.fatGuy = new Sprite();
        sprites.fighter = new Sprite();
        var recruitment = board.AddComponent<RecruitmentBoard>();
        recruitment.posterSprites = sprites;
        // The prefab has no parent and sits behind the camera at z -50; the board shows an
        // instance named HirePopup(Clone), and ShownPopup skips the prefab by its name.
        recruitment.popupPrefab = Popup("HirePopup", null, new Vector3(0, 0, -50), 0.3f).gameObject;
        recruitment.narrativeShopKeeperHireCrew = Narrative("narrativeShopKeeperHireCrew");
        board.SetActive(true);
        return recruitment;
    }

    static void ClickSlot(int slot)
    {
        // Formats the slot with two digits to match the collider names BuildShop creates.
        Click(GameObject.Find("Collider" + slot.ToString("00")));
    }

    static int SlotOf(Shop shop, Func<Inventory.InventoryType, bool> match)
    {
        for (int i = 0; i < 9; i++) {
            // Returns the first filled slot whose item type matches, or -1 if none does.
            if (shop.GetItemForSlot(i).HasValue && match(shop.GetItemForSlot(i).Value.type)) {
                return i;
            }
        }
        return -1;
    }

    static InspectShopItemPopup ShownPopup()
    {
        // Single throws unless exactly one popup other than the HirePopup prefab exists, so board
        // scenes, which also hold HirePopup(Clone), find their popups by name instead.
        return UnityEngine.Object.FindObjectsOfType<InspectShopItemPopup>().Single(p => p.name != "HirePopup");
    }

    /// <summary>Frames until the fade-out has loaded the next scene.</summary>
    static string SceneAfterLeaving()
    {
        // The active scene's path is read after 90 steps, long enough for the next scene to load.
        Player.Step(90);
        return SceneManager.GetActiveScene().path;
    }

    // ---------------------------------------------------------------- port shop

    [Fact]
    public void ShopLaysOutThePortOfferSellsFoodAndLeavesToTheShip()
    {
        GameDataSession session = AtPort(LootTable.portTraderRegular, 25);
        Shop shop = BuildShop();

        // Food, ammunition, spell charges, two cannons and two spells, each on its own shelf.
        Assert.Equal(7, Enumerable.Range(0, 9).Count(i => shop.GetItemForSlot(i).HasValue));
        int food = SlotOf(shop, t => t.cargoType == Inventory.CargoType.Food);
        Assert.Equal(new[] { TweakData.foodCost, TweakData.foodPerPurchase },
            new[] { shop.GetItemForSlot(food).Value.pricePerPurchase, shop.GetItemForSlot(food).Value.itemsPerTransaction });

        ClickSlot(food);
        InspectShopItemPopup popup = ShownPopup();
        // The name shows the stack size, "x3", matching TweakData.foodPerPurchase.
        Assert.Equal("food x3", popup.itemName.text);
        Assert.Equal("Rations for the crew. Each crew member eats on every leg of the voyage.", popup.descriptionText.text);
        int foodBefore = session.GetInventoryAmount(Inventory.CargoType.Food);
        Click(popup.buyButton.gameObject);

        Assert.Equal(25 - TweakData.foodCost, session.GetInventoryAmount(Inventory.CargoType.Gold));
        Assert.Equal(foodBefore + 3, session.GetInventoryAmount(Inventory.CargoType.Food));
        // The purchase counter counts units, here 3, and not purchases.
        Assert.Equal(3, session.ShipUnlockData.numCargoPurchased[TetraPlayerShipId.SeaLion][Inventory.CargoType.Food]);
        Assert.Contains("Log: MasterAudio: PlaySound 'narrativeShopKeeperBuyFood'", log);

        Click(shop.toShip.gameObject);
        // SceneAfterLeaving waits out the fade before the scene path is checked.
        Assert.Equal(TetraScenes.ShipView, SceneAfterLeaving());
        Assert.True(ShipViewMode.IsInManagement());
    }

    [Fact]
    public void UnaffordableItemCannotBeBoughtAndTheLastStackIsWhatIsLeft()
    {
        // Ten food in stock and 10 gold, so only the first stack of three can be paid for.
        GameDataSession session = AtPort(Offer(food: 10), 10);
        Shop shop = BuildShop();
        int food = SlotOf(shop, t => t.cargoType == Inventory.CargoType.Food);
        ClickSlot(food);
        InspectShopItemPopup popup = ShownPopup();
        Click(popup.buyButton.gameObject);

        // 4 gold left buys nothing: the button is disabled and a click on it changes nothing.
        Assert.Equal(4, session.GetInventoryAmount(Inventory.CargoType.Gold));
        Assert.False(popup.buyButton.GetButtonIsEnabled());
        int foodNow = session.GetInventoryAmount(Inventory.CargoType.Food);
        Click(popup.buyButton.gameObject);
        Assert.Equal(new[] { 4, foodNow }, new[] { session.GetInventoryAmount(Inventory.CargoType.Gold), session.GetInventoryAmount(Inventory.CargoType.Food) });

        // With gold again, 10 in stock sell as 3 + 3 + 1 after the first 3; then the shelf is empty.
        session.SetInventoryAmount(Inventory.CargoType.Gold, 100);
        // Closing and clicking the slot again reopens the same popup with the new gold amount.
        Click(popup.closeButton.gameObject);
        ClickSlot(food);
        Click(popup.buyButton.gameObject);
        Click(popup.buyButton.gameObject);
        // After two more purchases only 1 food is left, so the name drops its "x3".
        Assert.Equal("food", popup.itemName.text);
        Click(popup.buyButton.gameObject);
        Assert.Equal(foodNow + 7, session.GetInventoryAmount(Inventory.CargoType.Food));
        // The last single unit costs the full stack price: three purchases take 3 * foodCost, 100
        // - 18 = 82.
        Assert.Equal(100 - 3 * TweakData.foodCost, session.GetInventoryAmount(Inventory.CargoType.Gold));
        Assert.False(shop.GetItemForSlot(food).HasValue);
        // Buying the last stock empties the slot and closes the popup.
        Assert.False(shop.IsShowingPopup);
    }

    [Fact]
    public void SpellPurchaseBundlesAChargeAndThePortEndedEventCountsTypesBought()
    {
        var recorder = new Recorder();
        // The recorder is installed before the shop is built, so the shop's events are caught from
        // the start.
        SetTracker(recorder);
        GameDataSession session = AtPort(Offer(food: 3, spells: 1), 100);
        Shop shop = BuildShop();
        int spell = SlotOf(shop, t => t.mainType == Inventory.MainType.Voodoo);
        Inventory.InventoryType type = shop.GetItemForSlot(spell).Value.type;
        // The expected price is the spell's baseCost from SpellTable.
        int price = SpellTable.spells.Single(s => s.ID == type.voodooType).baseCost;
        int charges = session.GetInventoryAmount(Inventory.CargoType.SpellCharge);

        ClickSlot(spell);
        Click(ShownPopup().buyButton.gameObject);

        Assert.Equal(1, session.GetInventoryAmount(type));
        // A spell purchase also adds TweakData.spellChargesIncludedPerSpellPurchase charges, and
        // they count as purchased SpellCharge cargo.
        Assert.Equal(charges + TweakData.spellChargesIncludedPerSpellPurchase, session.GetInventoryAmount(Inventory.CargoType.SpellCharge));
        Assert.Equal(TweakData.spellChargesIncludedPerSpellPurchase, session.ShipUnlockData.numCargoPurchased[TetraPlayerShipId.SeaLion][Inventory.CargoType.SpellCharge]);
        Assert.True(session.HasNewItemToEquip());
        Assert.Equal(type.voodooType.ToString(), recorder.Last("rg_port_purchase_voodoo")["type"]);

        Click(shop.toCabin.gameObject);
        Assert.Equal(TetraScenes.CaptainsCabin, SceneAfterLeaving());
        Dictionary<string, string> ended = recorder.Last("rg_port_ended");
        // player_gold_spent is recorded as a negative number, and player_cannon_purchased is 0
        // because only a spell was bought.
        Assert.Equal(new[] { (-price).ToString(), "1", "0" },
            new[] { ended["player_gold_spent"], ended["player_voodoo_purchased"], ended["player_cannon_purchased"] });
    }

    [Fact]
    public void RepairMendsATenthOfTheHullPerPurchaseWhileTheGoldLasts()
    {
        GameDataSession session = AtPort(Offer(food: 3), 25);
        // A health of 0.45 shows as 45 hull points in the repair description.
        session.ShipHealthAmount = 0.45f;
        Shop shop = BuildShop();

        Click(shop.repair.gameObject);
        InspectShopItemPopup popup = ShownPopup();
        Assert.Equal("Repair ship", popup.itemName.text);
        Assert.Equal("Repairs 10 hull points.\nHull goes from 45 to 55.", popup.descriptionText.text);
        Click(popup.buyButton.gameObject);
        Click(popup.buyButton.gameObject);

        // Two repairs take the health from 0.45 to 0.55 to 0.65 and spend 20 of the 25 gold, 10
        // each, so the 5 gold left cannot pay for a third.
        Assert.Equal(0.65f, session.ShipHealthAmount, 3);
        Assert.Equal(5, session.GetInventoryAmount(Inventory.CargoType.Gold));
        Assert.Equal("Repairs 10 hull points.\nHull goes from 65 to 75.", popup.descriptionText.text);
        Assert.False(popup.buyButton.GetButtonIsEnabled());
    }

    [Fact]
    public void TutorialPortOffersTheSailSlasherAndHoldsThePlayerUntilItIsBought()
    {
        GameDataSession session = AtPort(LootTable.portTutorial, 100);
        // The hook adds the tutorial tooltip and arrow while the root is still inactive, so the
        // Shop finds them when it starts.
        Shop shop = BuildShop(s => {
            var tooltip = new GameObject("TutorialTooltip");
            tooltip.AddComponent<CanvasGroup>();
            GameObject background = Go("Image", tooltip.transform, Vector3.zero);
            background.AddComponent<RectTransform>();
            Text("Text", background.transform);
            tooltip.AddComponent<Tooltip>();
            s.tutorialTooltip = tooltip;
            s.tutorialArrowDown = new GameObject("TutorialArrow");
            s.tutorialArrowDown.AddComponent<Animator>();
        });
        Player.Step(1);
        // Exactly one tooltip may be displaying, and it is the tutorial's.
        Tooltip shown = UnityEngine.Object.FindObjectsOfType<Tooltip>().Single(t => t.IsDisplaying);

        Assert.True(shop.IsTutorialEncounter());
        // The tutorial offer stocks only slot 5.
        Assert.Equal(new[] { 5 }, Enumerable.Range(0, 9).Where(i => shop.GetItemForSlot(i).HasValue));
        Assert.Equal(Inventory.CannonType.SailSlasher_E_SailSlasher, shop.GetItemForSlot(5).Value.type.cannonType);
        Assert.Equal("Press to inspect the item.", shown.GetComponentInChildren<TextMeshProUGUI>().text);

        // Neither exit nor the repair station works before the cannon is bought.
        Click(shop.toShip.gameObject);
        Click(shop.toCabin.gameObject);
        Click(shop.repair.gameObject);
        Player.Step(60);
        // Sixty steps would be enough for a fade; the path not changing shows that no exit started
        // a scene load, and the repair click opened no popup.
        Assert.Equal(string.Empty, SceneManager.GetActiveScene().path);
        Assert.False(shop.IsShowingPopup);

        ClickSlot(5);
        Click(ShownPopup().buyButton.gameObject);
        // After the purchase, 15 steps let the tutorial tooltip move on to the next hint.
        Player.Step(15);
        Assert.Equal(1, session.GetInventoryAmount(Inventory.CannonType.SailSlasher_E_SailSlasher));
        Assert.Equal("Press to go back to your ship.", shown.GetComponentInChildren<TextMeshProUGUI>().text);
        Click(shop.toShip.gameObject);
        Assert.Equal(TetraScenes.ShipView, SceneAfterLeaving());
    }

    [Fact]
    public void PortReachedWithoutAnEncounterRollsARandomPortOffer()
    {
        AtPort(null, 25);
        // With the queue empty, Shop logs an error and rolls a random offer, since there is
        // neither an encounter nor a loot table.
        GameData.session.EncounterQueue.Clear();
        Shop shop = BuildShop();

        Assert.Contains("Error: [Shop::Start] Entered port without an ongoing encounter!", log);
        Assert.False(shop.IsTutorialEncounter());
        Assert.True(shop.GetFirstSlotNumberWithItem() >= 0);
    }

    // ---------------------------------------------------------------- recruitment board

    [Fact]
    public void BoardHiresTheShownCandidateOnlyWhenThereIsGoldForIt()
    {
        // The tutorial is marked finished, so the board has candidates to offer.
        GameDataSession session = AtPort(Offer(food: 3), 25, playedTutorial: true);
        // BuildBoard runs in the hook, so the board becomes active before the shop root does.
        BuildShop(s => BuildBoard());
        int crew = session.CrewMemberData.Count;

        // 25 gold does not pay the 40 a crew member costs: the button is disabled and does nothing.
        Click(GameObject.Find("CrewMember1"));
        InspectShopItemPopup popup = UnityEngine.Object.FindObjectsOfType<InspectShopItemPopup>().Single(p => p.name == "HirePopup(Clone)");
        string name = popup.itemName.text;
        // The description splits into exactly three sentences and must not contain the text
        // "RandomFacts".
        Assert.Equal(3, popup.descriptionText.text.Split('.', StringSplitOptions.RemoveEmptyEntries).Length);
        Assert.DoesNotContain("RandomFacts", popup.descriptionText.text);
        Assert.False(popup.buyButton.GetButtonIsEnabled());
        Click(popup.buyButton.gameObject);
        Assert.Equal(new[] { crew, 25 }, new[] { session.CrewMemberData.Count, session.GetInventoryAmount(Inventory.CargoType.Gold) });
        Click(popup.closeButton.gameObject);
        // Closing deactivates the popup, and the same instance is shown again by the next click on
        // the poster.
        Assert.False(popup.gameObject.activeSelf);

        // The same candidate shows the same card again; with gold the hire goes through.
        session.SetInventoryAmount(Inventory.CargoType.Gold, 100);
        Click(GameObject.Find("CrewMember1"));
        Assert.Equal(name, popup.itemName.text);
        Click(popup.buyButton.gameObject);

        Assert.Equal(crew + 1, session.CrewMemberData.Count);
        Assert.Equal(name, session.CrewMemberData.Last().name);
        // Hiring takes 40 of the 100 gold.
        Assert.Equal(60, session.GetInventoryAmount(Inventory.CargoType.Gold));
        // GameObject.Find returns null for objects that are destroyed or inactive, so the hired
        // poster is no longer active on the board.
        Assert.Null(GameObject.Find("CrewMember1"));
        Assert.False(popup.gameObject.activeSelf);
        Assert.Contains("Log: MasterAudio: PlaySound 'narrativeShopKeeperHireCrew'", log);
    }

    static string[] Posters()
    {
        // Keeps the names of CrewMember1 to CrewMember4 that GameObject.Find still finds, which
        // are only the active posters, in order.
        return Enumerable.Range(1, 4).Where(i => GameObject.Find("CrewMember" + i) != null).Select(i => "CrewMember" + i).ToArray();
    }

    [Fact]
    public void BoardIsKeptPerPortWhenTheSceneEndsAndIsEmptyBeforeTheTutorial()
    {
        GameDataSession session = AtPort(Offer(food: 3), 100, playedTutorial: true);
        Shop shop = BuildShop(s => BuildBoard());
        string[] offered = Posters();
        Assert.InRange(offered.Length, 1, 4);
        Click(GameObject.Find("CrewMember1"));
        Click(UnityEngine.Object.FindObjectsOfType<InspectShopItemPopup>().Single(p => p.name == "HirePopup(Clone)").buyButton.gameObject);
        Click(shop.toCabin.gameObject);
        // Leaving to the cabin runs the scene to its end; the path itself is not checked.
        SceneAfterLeaving();

        // Back at the same port: the same board, without the one hired.
        Player.Reset();
        BuildShop(s => BuildBoard());
        // The same posters appear in the same order, minus the first one, which was hired.
        Assert.Equal(offered.Skip(1), Posters());
        // The lookup for the current nav point still holds as many entries as were first offered,
        // including the hired candidate.
        Assert.Equal(offered.Length, session.MapState.shopHashToPortRecruitLookup[session.MapState.currentNavPointHash].Length);

        // A player who has not played the tutorial finds no one to hire.
        Player.Reset();
        // AtPort without the tutorial resets persistent data, so the board built next shows no
        // posters.
        AtPort(Offer(food: 3), 100);
        BuildShop(s => BuildBoard());
        Assert.Empty(Posters());
    }
}
