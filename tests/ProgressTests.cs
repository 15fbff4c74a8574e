/*
 * Builds small scenes in code, with the children and components each script expects, then drives
 * them with frame steps, clicks and pointing, and checks what the game shows, saves and logs. The
 * tests cover saved progress, the harbour's ship unlocking, consent, onboarding, the tutorial
 * battle and the faded scene change. GameData.session and PlayerPrefs are shared static state, so
 * each test first sets the session or prefs it relies on. NextRun stands for the next start of the
 * program by reading the saved data into a new session. Every Unity log line reaches the log list
 * through OnLog, and tests check error lines by their "Error: " prefix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvbeDex;
using TButt;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Progress kept between runs, the harbour (ship selection and unlocking), consent,
/// onboarding and the tutorial battle, and the faded scene change.
/// </summary>
public class ProgressTests : GameTest
{
    // What the game logs while a test runs, errors prefixed "Error: ".
    private readonly List<string> log = new List<string>();

    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own empty log and its own
    /// subscription.
    /// </summary>
    public ProgressTests()
    {
        // GameData's first use logs that the error boxes have no prefab; that is not this test's.
        GameData.session.HasPlayedTutorial();
        // Subscribing after that first use keeps GameData's setup message out of the log, where
        // tests that check for "Error: " lines could otherwise see it.
        Application.logMessageReceived += OnLog;
    }

    /// <summary>
    /// Unsubscribes before the base cleanup, so log lines from later tests don't reach this
    /// instance's list.
    /// </summary>
    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        base.Dispose();
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        // Only LogType.Error gets the prefix, so assertions on "Error: " ignore warnings and plain
        // messages.
        log.Add(type == LogType.Error ? "Error: " + condition : condition);
    }

    // A later start of the program: the saved progress file is read again by a new session.
    private static GameDataSession NextRun()
    {
        // The reload comes before the new session is built, so the session sees what was written
        // since, such as a key overwritten with SetString or an emptied prefs file.
        PlayerPrefs.Reload();
        return new GameDataSession();
    }

    private static TextMeshProUGUI Text(GameObject parent, string name)
    {
        // Returns the text component rather than the child object, so callers can assign it
        // straight to a serialized field.
        return Child(parent, name).AddComponent<TextMeshProUGUI>();
    }

    // What a scene holds for CommonSceneSetup: a main camera, the controller pointer prefab and the
    // loading screen under VRSetup. withCamera false leaves the camera out.
    private static CommonSceneSetup BuildCommonSceneSetup(bool withCamera = true)
    {
        // Without the camera nothing is tagged MainCamera, and the no-camera test expects an error
        // log and no pointer clone.
        if (withCamera)
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
        }

        // The prefab's laser (with its reticle) and the inventory panel the controller carries.
        var prefabs = new GameObject("Prefabs");
        // The template stays inactive so its components never run. Only the copy that
        // CommonSceneSetup makes runs, and the tests find it as "GvrControllerPointer(Clone)".
        prefabs.SetActive(false);
        var pointerPrefab = Child(prefabs, "GvrControllerPointer");
        // The tracked controller gets CommonSceneSetup's FakeArmModel as its arm model, added to
        // the same object.
        pointerPrefab.AddComponent<GvrTrackedController>().ArmModel = pointerPrefab.AddComponent<CommonSceneSetup.FakeArmModel>();
        var laser = Child(pointerPrefab, "Laser");
        laser.AddComponent<GvrLaserPointer>();
        laser.AddComponent<GvrLaserVisual>();
        laser.AddComponent<LineRenderer>();
        Child(laser, "Reticle");
        var panel = Child(pointerPrefab, "InventoryTooltip");
        panel.AddComponent<CanvasGroup>();
        // Each of the six inventory fields gets its own text child, so no tooltip field is left
        // unassigned.
        var tooltip = panel.AddComponent<ControllerInventoryTooltip>();
        tooltip.textfieldHealth = Text(panel, "Health");
        tooltip.textfieldGold = Text(panel, "Gold");
        tooltip.textfieldFood = Text(panel, "Food");
        tooltip.textfieldAmmo = Text(panel, "Ammo");
        tooltip.textfieldCrew = Text(panel, "Crew");
        tooltip.textfieldSpellCharge = Text(panel, "SpellCharge");

        var root = new GameObject("CommonSceneSetup");
        // The root stays inactive while it is wired, so CommonSceneSetup's Awake and OnEnable only
        // run at the SetActive(true) below, after controllerPointerPrefab is set.
        root.SetActive(false);
        var loadingScreen = new GameObject("LoadingScreen");
        loadingScreen.transform.SetParent(Child(root, "VRSetup").transform);
        // The loading screen starts hidden. The scene change tests wait for it to become active
        // during a load and read its text: "Loading" for a new player, a "Tip: " line once the
        // tutorial is done.
        loadingScreen.SetActive(false);
        var text = Child(Child(loadingScreen, "Canvas"), "Text");
        text.AddComponent<TextMeshProUGUI>().text = "Loading";
        text.AddComponent<LocalizedText>();
        var setup = root.AddComponent<CommonSceneSetup>();
        setup.controllerPointerPrefab = pointerPrefab;
        root.SetActive(true);
        return setup;
    }

    // A button as the scenes hold it: its background image and label as children, a collider on
    // the UI layer to point at.
    private static GuiButton Button(GameObject parent, string name, Vector3 position)
    {
        var go = Child(parent, name);
        go.transform.position = position;
        // The UI layer is set before the collider is added. The onboarding window later moves its
        // buttons to another layer.
        go.layer = LayerMask.NameToLayer("UI");
        go.AddComponent<BoxCollider>();
        Child(go, "Background").AddComponent<UnityEngine.UI.Image>();
        Text(go, "Label");
        // The label is the only TextMeshProUGUI under the button, so the stats panel's
        // GetComponentInChildren finds it as buttonText.
        return go.AddComponent<GuiButton>();
    }

    /// <summary>
    /// The game-over panel and both ending panels share this shape: a description, the XP text and
    /// its shadow, a scale-in component and a close button at (0, 5, 5).
    /// </summary>
    private static ShipSelectGameOverGUI GameOverGui(GameObject parent, string name)
    {
        var go = Child(parent, name);
        var gui = go.AddComponent<ShipSelectGameOverGUI>();
        gui.description = Text(go, "Description");
        gui.xpText = Text(go, "XP");
        gui.xpShadow = Text(go, "XPShadow");
        gui.guiComponent = go.AddComponent<GuiComponentScaleIn>();
        gui.closeButton = Button(go, "Close", new Vector3(0, 5, 5));
        return gui;
    }

    /// <summary>
    /// Holds the objects the harbour tests assert on, so they need no lookups by name.
    /// </summary>
    private class ShipSelectScene
    {
        public shipselect.ShipSelect select;
        public GameObject[] linedUpShips;
        public ShipSelectStatsGUI stats;
        public GuiPopup overview;
        public ShipSelectGameOverGUI gameOver, badEnding, goodEnding;
        public TextMeshProUGUI xp;
    }

    // The harbour scene: the common setup, then ShipSelect with its panels and one lined-up ship,
    // pointer target and inspect model per id, side by side 10 units ahead.
    private static ShipSelectScene BuildShipSelect(params TetraPlayerShipId[] shipIds)
    {
        BuildCommonSceneSetup();
        new GameObject("UiSounds").AddComponent<UiSounds>();
        var scene = new ShipSelectScene();
        var root = new GameObject("ShipSelect");
        // Inactive until every field is set, so ShipSelect's Awake and OnEnable see the full
        // wiring. Tests step two frames after building before they assert on what Start shows.
        root.SetActive(false);
        root.AddComponent<shipselect.ShipSelectSounds>();
        var select = scene.select = root.AddComponent<shipselect.ShipSelect>();
        select.pointerRaycaster = root.AddComponent<GvrPointerPhysicsRaycaster>();
        select.fxShipDisappear = Child(root, "FXShipDisappear");
        select.fadeSprite = Child(root, "Fade");
        select.logo = Child(root, "Logo");
        select.firstGameScreen = Child(root, "FirstGame");
        select.difficultyController = Child(root, "Difficulty");
        select.getXPEffectPrefab = Child(root, "XPSparkle");
        select.XPChestTrans = Child(root, "XPChest").transform;
        scene.xp = Text(root, "XPAmount");
        // The XP amount text carries the GuiChangeText that counts it up. The harbour test reads
        // "<sprite name=\"UIXPIcon\"> 5" on this text before the title is clicked away and "...
        // 35" once counting ends.
        select.changeGoldstashAmount = scene.xp.gameObject.AddComponent<GuiChangeText>();
        select.changeGoldstashAmount.text = scene.xp;

        var overview = Child(Child(root, "OverviewHolder"), "Overview");
        scene.overview = select.shipOverviewPopup = overview.AddComponent<GuiPopup>();
        scene.overview.guiController = overview.AddComponent<TetraUi.GuiController>();
        scene.overview.heading = Text(overview, "Heading");
        scene.overview.description = Text(overview, "Description");

        var statsGo = Child(root, "Stats");
        statsGo.AddComponent<TetraUi.GuiController>();
        var stats = scene.stats = select.shipSelectGui = statsGo.AddComponent<ShipSelectStatsGUI>();
        stats.title = Text(statsGo, "Title");
        stats.description = Text(statsGo, "Description");
        stats.perksText = Text(statsGo, "Perks");
        // Three goal slots, each with a check mark and a text. The Little Hauler test fills all
        // three with its three unlock goals.
        stats.unlockPredicates = new GameObject[3];
        stats.checkMarks = new GameObject[3];
        stats.unlockTexts = new TextMeshProUGUI[3];
        for (int i = 0; i < 3; i++)
        {
            stats.unlockPredicates[i] = Child(statsGo, "Goal" + i);
            stats.checkMarks[i] = Child(stats.unlockPredicates[i], "Check");
            stats.unlockTexts[i] = Text(stats.unlockPredicates[i], "Text");
        }
        stats.priceHolder = Child(statsGo, "Price");
        stats.priceText = Text(stats.priceHolder, "Text");
        stats.outOfMoneyHolder = Child(statsGo, "OutOfMoney");
        stats.outOfMoneyText = Text(stats.outOfMoneyHolder, "Text");
        stats.bottomFiller = Child(statsGo, "Filler").AddComponent<UnityEngine.UI.LayoutElement>();
        // The unlock or play button sits at (0, -3, 5), under the goals, so pointing at it is a
        // separate step from pointing at a ship.
        stats.button = Button(statsGo, "Button", new Vector3(0, -3, 5));
        stats.buttonText = stats.button.GetComponentInChildren<TextMeshProUGUI>(true);

        scene.gameOver = select.gameOverGui = GameOverGui(root, "GameOver");
        scene.badEnding = select.victoryBadEndingGui = GameOverGui(root, "VictoryBad");
        scene.goodEnding = select.victoryGoodEndingGui = GameOverGui(root, "VictoryGood");

        int count = shipIds.Length;
        // Every per-ship array has the same length, and index i in each of them belongs to
        // shipIds[i].
        scene.linedUpShips = select.linedUpShips = new GameObject[count];
        select.uiInteractiveShips = new InteractiveObject[count];
        select.uiInspectShips = new GameObject[count];
        select.shipDefinitions = new shipview.ShipDefinition[count];
        for (int i = 0; i < count; i++)
        {
            var lined = scene.linedUpShips[i] = Child(root, "LinedUp" + shipIds[i]);
            var ship = Child(lined, "Ship");
            Child(ship, "Locked");
            Child(ship, "Unlocked");
            Child(ship, "POIExclamationMark");
            // x = 4 × (i − 1). With three ships they stand at x = −4, 0 and 4; a single ship
            // stands at −4. All are 10 units ahead.
            lined.transform.position = new Vector3(4 * (i - 1), 0, 10);
            lined.layer = LayerMask.NameToLayer("SelectableObject");
            // A 2-unit cube on the SelectableObject layer is what PointAt hits for each ship.
            lined.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            select.uiInteractiveShips[i] = lined.AddComponent<InteractiveObject>();
            select.uiInspectShips[i] = Child(root, "Inspect" + shipIds[i]);
            select.shipDefinitions[i] = select.uiInspectShips[i].AddComponent<shipview.ShipDefinition>();
            // The inspect model's ShipDefinition carries the id, which links that model to the
            // ship lined up at the same index.
            select.shipDefinitions[i].shipId = shipIds[i];
        }
        root.SetActive(true);
        return scene;
    }

    /// <summary>
    /// Looks up "Ship/Locked", "Ship/Unlocked" or "Ship/POIExclamationMark" and reads activeSelf,
    /// the child's own flag. The result can be true even while the lined-up ship itself is still
    /// hidden.
    /// </summary>
    private static bool Active(GameObject lined, string child)
    {
        return Find.ChildByName(lined, "Ship/" + child).activeSelf;
    }

    // The onboarding scene: the common setup, the intro with its animators and the consent window
    // whose two buttons sit 3 units ahead on the layer the intro's ray picks.
    private class OnboardingScene
    {
        /// <summary>
        /// The intro's animators; introAnim.enabled shows whether the intro has started.
        /// </summary>
        public Intro intro;
        public GDPRWindow gdpr;
        public GameObject controller;
        /// <summary>
        /// The object the consent window hides while open; the builder names it "Logo".
        /// </summary>
        public GameObject hidden;
    }

    private static OnboardingScene BuildOnboarding()
    {
        BuildCommonSceneSetup();
        var scene = new OnboardingScene();
        // The controller carries the raycaster that both the intro and the onboarding map are
        // given. AimAt moves this object.
        scene.controller = new GameObject("ControllerRay");
        var raycaster = scene.controller.AddComponent<GvrPointerPhysicsRaycaster>();

        var introGo = new GameObject("Intro");
        // Same inactive-until-wired order as the other builders, so Intro's Awake and OnEnable see
        // its fields set.
        introGo.SetActive(false);
        scene.intro = introGo.AddComponent<Intro>();
        scene.intro.controllerRaycaster = raycaster;
        scene.intro.introAnim = Child(introGo, "IntroAnim").AddComponent<Animator>();
        scene.intro.tutAnim = Child(introGo, "TutAnim").AddComponent<Animator>();
        scene.intro.tutSkipIntroObj = Child(introGo, "SkipIntro");
        introGo.SetActive(true);

        var gdprGo = new GameObject("GDPR");
        gdprGo.SetActive(false);
        var gdpr = scene.gdpr = gdprGo.AddComponent<GDPRWindow>();
        gdpr.windowRoot = Child(gdprGo, "Window");
        gdpr.checkMark = Button(gdpr.windowRoot, "CheckMark", new Vector3(0, 0, 3));
        gdpr.acceptButton = Button(gdpr.windowRoot, "Accept", new Vector3(3, 0, 3));
        // Moves both consent buttons from the UI layer that Button set to IgnorePointerRay.
        gdpr.checkMark.gameObject.layer = gdpr.acceptButton.gameObject.layer = LayerMask.NameToLayer("IgnorePointerRay");
        gdpr.checkMarkGo = Child(gdpr.checkMark.gameObject, "Tick");
        gdpr.checkMarkPulsate = gdpr.checkMark.gameObject.AddComponent<PulsateScale>();
        scene.hidden = new GameObject("Logo");
        // The consent test checks that this object is hidden while the window is open and active
        // again after Accept.
        gdpr.hideWhenWindowOpen = new List<GameObject> { scene.hidden };
        gdprGo.SetActive(true);
        return scene;
    }

    // The controller's ray runs straight ahead from where it is held.
    private static void AimAt(GameObject controller, GameObject target)
    {
        // The ray runs along +z, so the controller takes the target's x and y at z = 0. For
        // example, the Accept button at (3, 0, 3) puts it at (3, 0, 0). The step after it lets the
        // hover register, which the map test checks right after aiming.
        controller.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, 0);
        Player.Step(1);
    }

    [Fact]
    public void FinishedTutorialBankedGoldAndUnlocksAreSeenByTheNextRun()
    {
        var session = GameData.session;
        // Starts from empty saved data and a fresh voyage, so only what this test records is
        // saved.
        session.ResetPersistentData();
        GameData.ResetPlaythrough(PlaythroughResetState.Reset);
        session.PlayerShipId = TetraPlayerShipId.Wreck;
        // Gold won during a voyage is held as pending until the voyage ends; the next test shows
        // this in GoldstashPending.
        session.ChangeInventoryAmount(Inventory.CargoType.Gold, 40);
        session.OnCargoPurchase(Inventory.CargoType.Food, 7);
        session.AddUnlockedShip(TetraPlayerShipId.LittleHauler);
        // A fitting as the ship view records it: the Dragon's goal asks for these on Black Nelly.
        session.ShipUnlockData.inventoryConfigs[TetraPlayerShipId.BlackNelly].Add(new Inventory.InventoryType[] { Inventory.CannonType.Fire_E_Fire, Inventory.VoodooType.GasCloud });
        session.OnFinishedTutorial();
        // A lost voyage banks the pending 40, and the next run reads it as GoldstashPersistent.
        GameData.ResetPlaythrough(PlaythroughResetState.PlayerLost);

        var next = NextRun();
        Assert.True(next.HasPlayedTutorial());
        Assert.Equal(40, next.GoldstashPersistent);
        Assert.True(next.HasUnlockedShip(TetraPlayerShipId.LittleHauler));
        // The Wreck counts as unlocked without AddUnlockedShip, as on a fresh start.
        Assert.True(next.HasUnlockedShip(TetraPlayerShipId.Wreck));
        // The 7 food bought in the Wreck is counted under that ship's own purchase record.
        Assert.Equal(7, next.ShipUnlockData.numCargoPurchased[TetraPlayerShipId.Wreck][Inventory.CargoType.Food]);
        // The Dragon's first goal is met by the Black Nelly fitting recorded above.
        Assert.True(GameData.PlayerShips[TetraPlayerShipId.Dragon].shipUnlockPredicates[0].Evaluate(next));
    }

    [Fact]
    public void OnlyAWonOrLostVoyageBanksItsGoldAndABrokenSaveFallsBackToAFreshStart()
    {
        var session = GameData.session;
        session.ResetPersistentData();
        session.ChangeInventoryAmount(Inventory.CargoType.Gold, 25);
        // Spending lowers gold on board but not the pending tally: 25 − 10 still leaves 25
        // pending.
        session.ChangeInventoryAmount(Inventory.CargoType.Gold, -10);
        Assert.Equal(25, session.GoldstashPending);
        // A plain Reset drops the voyage's pending gold without banking it, so the bank stays at
        // 0.
        GameData.ResetPlaythrough(PlaythroughResetState.Reset);
        Assert.Equal(0, session.GoldstashPersistent);
        session.ChangeInventoryAmount(Inventory.CargoType.Gold, 30);
        // A win moves the 30 pending into the bank and clears pending to 0.
        GameData.ResetPlaythrough(PlaythroughResetState.PlayerWon);
        Assert.Equal(30, session.GoldstashPersistent);
        Assert.Equal(0, session.GoldstashPending);
        Assert.Equal(30, NextRun().GoldstashPersistent);

        // Overwrites the saved progress key with text that is not JSON. The next session logs the
        // load failure and starts fresh: no gold, no tutorial, only the Wreck.
        PlayerPrefs.SetString("TetraGameDataPersistent", "{ not json");
        var next = NextRun();
        Assert.Contains(log, l => l.StartsWith("Error: [GameDataLoadSave::TryLoadGameDataPersistent] FAIL"));
        Assert.Equal(0, next.GoldstashPersistent);
        Assert.False(next.HasPlayedTutorial());
        Assert.True(next.HasUnlockedShip(TetraPlayerShipId.Wreck));

        // A settings file that is there but empty is a first start too.
        File.WriteAllText(Environment.GetEnvironmentVariable("GAME_PLAYERPREFS"), "");
        Assert.False(NextRun().HasPlayedTutorial());
        // Clears the shared session so the progress changed here does not carry into later tests.
        session.ResetPersistentData();
    }

    [Fact]
    public void RemovingAPerkTakesBackExactlyItsModifiers()
    {
        var session = GameData.session;
        // A fresh voyage, so only the two difficulty perks added below change the modifiers.
        GameData.ResetPlaythrough(PlaythroughResetState.Reset);
        session.AddGamePerk(TetraModifier.Perk.GameDifficultyEasy);
        session.AddGamePerk(TetraModifier.Perk.GameDifficultyNormal);
        // With Easy and Normal both held, 10 food scales to 16; the check rounds to three
        // decimals.
        Assert.Equal(16f, (float)session.CalcModiferMul(10f, TetraModifier.ModifierType.FoodMul), 3);

        session.RemoveGamePerk(TetraModifier.Perk.GameDifficultyEasy);
        Assert.False(session.HasGamePerk(TetraModifier.Perk.GameDifficultyEasy));
        // With only Normal left, 10 scales to 12, so exactly Easy's share of the 16 is gone.
        Assert.Equal(12f, (float)session.CalcModiferMul(10f, TetraModifier.ModifierType.FoodMul), 3);
        // Easy's -0.5 fire risk is taken back from Normal's -0.25 as well.
        Assert.Equal(7.5f, (float)session.CalcModiferMul(10f, TetraModifier.ModifierType.FireRiskMul), 3);
    }

    [Fact]
    public void PlayerUnlocksAShipInTheHarbourAndSetsSailWithIt()
    {
        var session = GameData.session;
        session.ResetPersistentData();
        // Tutorial done and consent given, so the harbour opens on its title rather than waiting
        // for consent.
        session.OnFinishedTutorial();
        GDPRDialogStatus.OnPlayerAccepted();
        // The Little Hauler's goals, met with the Wreck, and its price.
        session.PlayerShipId = TetraPlayerShipId.Wreck;
        session.OnReachEncounter(EncounterType.Port);
        // One pirate victory with 4 shots fired meets the "Sink 1 pirate ships" goal.
        session.OnBattleVictory(EncounterFaction.Pirate, 4);
        session.OnCargoPurchase(Inventory.CargoType.Food, 15);
        // The bank is set high enough for the Little Hauler's price.
        session.GoldstashPersistent = 100;
        GameData.ResetPlaythrough(PlaythroughResetState.Reset);

        var scene = BuildShipSelect(TetraPlayerShipId.Wreck, TetraPlayerShipId.LittleHauler, TetraPlayerShipId.BlackNelly);
        Player.Step(2);
        Assert.True(scene.select.logo.activeSelf);
        Assert.True(scene.select.firstGameScreen.activeSelf);
        // Ships stay hidden until the title is clicked away.
        Assert.False(scene.linedUpShips[0].activeSelf);

        Click();
        Assert.False(scene.select.logo.activeSelf);
        Assert.True(Active(scene.linedUpShips[0], "Unlocked"));
        Assert.True(Active(scene.linedUpShips[1], "Locked"));
        // The exclamation mark shows only on a locked ship whose goals are all met; the Black
        // Nelly's goals are not met.
        Assert.True(Active(scene.linedUpShips[1], "POIExclamationMark"));
        Assert.True(Active(scene.linedUpShips[2], "Locked"));
        Assert.False(Active(scene.linedUpShips[2], "POIExclamationMark"));

        PointAt(scene.linedUpShips[1]);
        Assert.True(scene.overview.gameObject.activeSelf);
        Assert.Equal("Little Hauler", scene.overview.heading.text);
        Click();
        Assert.False(scene.overview.gameObject.activeSelf);
        Assert.True(scene.stats.gameObject.activeSelf);
        // "Unlock" because every goal is met and the price can be paid.
        Assert.Equal("Unlock", scene.stats.buttonText.text);
        Assert.Equal("Reach a port 1 times with any ship (1/1)", scene.stats.unlockTexts[0].text);
        Assert.Equal("Sink 1 pirate ships with any ship (1/1)", scene.stats.unlockTexts[1].text);
        Assert.Equal("Buy 15 food with any ship (15/15)", scene.stats.unlockTexts[2].text);
        Assert.All(scene.stats.checkMarks, c => Assert.True(c.activeSelf));

        PointAt(scene.stats.button.gameObject);
        Click();
        Assert.True(session.HasUnlockedShip(TetraPlayerShipId.LittleHauler));
        Assert.True(Active(scene.linedUpShips[1], "Unlocked"));
        Assert.False(Active(scene.linedUpShips[1], "POIExclamationMark"));
        // Once unlocked, the same button reads "Play".
        Assert.Equal("Play", scene.stats.buttonText.text);

        // The panel moves its button below the goals: the player points at it again.
        PointAt(scene.stats.button.gameObject);
        Click();
        // Setting sail applies the ship's perk and the DesignersCut difficulty, and it starts the
        // food inside the initial range plus the Little Hauler's food bonus.
        Assert.Equal(TetraPlayerShipId.LittleHauler, session.PlayerShipId);
        Assert.True(session.HasGamePerk(TetraModifier.Perk.LittleHauler));
        Assert.True(session.HasGamePerk(TetraModifier.Perk.GameDifficultyDesignersCut));
        Assert.InRange(session.GetInventoryAmount(Inventory.CargoType.Food),
            GameParameters.TweakData.initialFoodCountMin + GameParameters.TweakData.shipPerk_LittleHauler_FoodAdd,
            GameParameters.TweakData.initialFoodCountMax + GameParameters.TweakData.shipPerk_LittleHauler_FoodAdd);
        Assert.Equal("Captain", session.CrewMemberData[0].name);
        // 45 frames cover the fade out and the load of the captain's cabin.
        Player.Step(45);
        Assert.Equal(TetraScenes.CaptainsCabin, SceneManager.GetActiveScene().path);
        // The whole flow logs no error and no line starting with "Locale".
        Assert.DoesNotContain(log, l => l.StartsWith("Error: ") || l.StartsWith("Locale"));
    }

    [Fact]
    public void HarbourShowsHowTheLastVoyageEndedAndCountsUpTheBankedExperience()
    {
        var session = GameData.session;
        GDPRDialogStatus.OnPlayerAccepted();
        // Each ending is paired with the description the harbour should show for it.
        var cases = new[] {
            (PlaythroughGameOverReason.LoseFoodDrained, "YOUR CREW STARVED AT SEA\nThe experience from this voyage is yours to keep."),
            (PlaythroughGameOverReason.WinGhostShipDefeatedWithKraken, "YOU AND THE KRAKEN SENT THE GHOST SHIP TO THE DEEP"),
            (PlaythroughGameOverReason.WinOrloggDefeated, "YOU DEFEATED THE ORLOGG"),
        };
        ShipSelectScene scene = null;
        foreach (var (reason, text) in cases)
        {
            // Each case rebuilds the harbour from a reset player and 5 banked gold plus 30
            // pending.
            Player.Reset();
            session.ResetPersistentData();
            session.GoldstashPersistent = 5;
            session.PlayerShipId = TetraPlayerShipId.Wreck;
            session.ChangeInventoryAmount(Inventory.CargoType.Gold, 30);
            session.GameOverReason = reason;

            scene = BuildShipSelect(TetraPlayerShipId.Wreck);
            Player.Step(2);
            // Food loss maps to the game-over panel, the Orlogg win to the bad ending, and the
            // Kraken win to the good ending.
            var shown = reason == PlaythroughGameOverReason.LoseFoodDrained ? scene.gameOver
                : reason == PlaythroughGameOverReason.WinOrloggDefeated ? scene.badEnding : scene.goodEnding;
            Assert.True(shown.gameObject.activeSelf);
            Assert.Equal(text, shown.description.text);
            // The shadow text shows only this voyage's 30, while the bank grows from 5 to 35.
            Assert.Equal("30 XP", shown.xpShadow.text);
            Assert.False(scene.select.firstGameScreen.activeSelf);
            Assert.Equal(35, session.GoldstashPersistent);
            // Start banks the gold and clears the reason, so reopening the harbour would not show
            // the ending again.
            Assert.Equal(PlaythroughGameOverReason.NotFinished, session.GameOverReason);
        }
        Assert.Equal(35, NextRun().GoldstashPersistent);

        // The count-up waits for the title to be clicked away.
        Player.Step(30);
        Assert.Equal("<sprite name=\"UIXPIcon\"> 5", scene.xp.text);
        Click();
        Player.Step(80);
        // 80 frames after the click, the counter has reached the banked 35.
        Assert.Equal("<sprite name=\"UIXPIcon\"> 35", scene.xp.text);
        Assert.Contains(log, l => l.Contains("'FireWorlsXpSound'"));
    }

    [Fact]
    public void AShipTooDearCannotBeUnlockedAndAnUnknownEndingCountsAsALoss()
    {
        var session = GameData.session;
        session.ResetPersistentData();
        session.OnFinishedTutorial();
        GDPRDialogStatus.OnPlayerAccepted();
        session.PlayerShipId = TetraPlayerShipId.Wreck;
        session.ChangeInventoryAmount(Inventory.CargoType.Gold, 20);
        // 99 is not a defined reason. Start logs it as invalid and falls back to the game-over
        // panel.
        session.GameOverReason = (PlaythroughGameOverReason)99;

        var scene = BuildShipSelect(TetraPlayerShipId.LittleHauler);
        Player.Step(2);
        Assert.Contains(log, l => l == "Error: [ShipSelect::Start] Invalid GameOverReason '99'");
        Assert.True(scene.gameOver.gameObject.activeSelf);
        // The 20 pending gold is still banked, even though the ending is unknown.
        Assert.Equal(20, session.GoldstashPersistent);

        Click();
        // No exclamation mark, since none of the Little Hauler's goals are met.
        Assert.False(Active(scene.linedUpShips[0], "POIExclamationMark"));
        PointAt(scene.linedUpShips[0]);
        Click();
        Assert.True(scene.stats.outOfMoneyHolder.activeSelf);
        // Without enough gold, the out-of-money note shows and the button is disabled.
        Assert.False(scene.stats.button.GetButtonIsEnabled());
        Assert.Equal("Reach a port 1 times with any ship (0/1)", scene.stats.unlockTexts[0].text);
        Assert.All(scene.stats.checkMarks, c => Assert.False(c.activeSelf));

        PointAt(scene.stats.button.gameObject);
        // Clicking the disabled button leaves the ship locked and the stats panel open.
        Click();
        Assert.False(session.HasUnlockedShip(TetraPlayerShipId.LittleHauler));
        Assert.True(Active(scene.linedUpShips[0], "Locked"));
        Assert.True(scene.stats.gameObject.activeSelf);
    }

    [Fact]
    public void UnlockGoalsCountAnyShipAndAnyFactionAndSayWhatIsLeft()
    {
        var session = GameData.session;
        session.ResetPersistentData();
        var seaLion = GameData.PlayerShips[TetraPlayerShipId.SeaLion].shipUnlockPredicates;
        var dragon = GameData.PlayerShips[TetraPlayerShipId.Dragon].shipUnlockPredicates;
        var dreadKnot = GameData.PlayerShips[TetraPlayerShipId.DreadKnot].shipUnlockPredicates;
        int toSink = GameParameters.TweakData.shipUnlock_SeaLion_Goal2_shipsToSink;
        // On a fresh session the text shows the goal with a count of zero, filled from the tuning
        // value.
        Assert.Equal("Sink " + toSink + " enemy ships with any ship (0/" + toSink + ")", seaLion[1].CalcUnlockString(session));
        // Every goal of the roster has its text, with nothing left unfilled.
        foreach (var ship in GameData.PlayerShips.Values)
            foreach (var goal in ship.shipUnlockPredicates)
                Assert.DoesNotContain("{", goal.CalcUnlockString(session));

        // Sinkings of every faction with every ship count towards "any ship, any faction".
        for (int i = 0; i < toSink; i++)
        {
            // Even i sails the Wreck and odd i the Little Hauler. i % 3 == 0 sinks a Navy ship,
            // the rest Civilian, so i = 0 is Wreck/Navy and i = 3 is Little Hauler/Navy. All of
            // them count towards the same goal.
            session.PlayerShipId = i % 2 == 0 ? TetraPlayerShipId.Wreck : TetraPlayerShipId.LittleHauler;
            session.OnBattleVictory(i % 3 == 0 ? EncounterFaction.Navy : EncounterFaction.Civilian, 5);
        }
        Assert.True(seaLion[1].Evaluate(session));
        Assert.Equal("Sink " + toSink + " enemy ships with any ship (" + toSink + "/" + toSink + ")", seaLion[1].CalcUnlockString(session));

        // A goal naming a ship counts that ship only; a repair must beat its share.
        session.PlayerShipId = TetraPlayerShipId.LittleHauler;
        // A repair in the Little Hauler does not count for the Dragon's second goal.
        session.OnRepairShip(0.95f);
        Assert.False(dragon[1].Evaluate(session));
        session.PlayerShipId = TetraPlayerShipId.Wreck;
        // A repair exactly equal to the goal's share is not enough; the later 0.95 repair meets
        // it.
        session.OnRepairShip(GameParameters.TweakData.shipUnlock_Dragon_Goal2_healthToRepair);
        Assert.False(dragon[1].Evaluate(session));
        session.OnRepairShip(0.95f);
        Assert.True(dragon[1].Evaluate(session));

        // Fewest shots: wins so far fired 5, so a win without firing is still to come.
        Assert.False(dreadKnot[1].Evaluate(session));
        session.OnBattleVictory(EncounterFaction.Pirate, 0);
        // A win firing 0 shots meets it.
        Assert.True(dreadKnot[1].Evaluate(session));
        Assert.Equal("Win a battle firing no more than 0 shots", dreadKnot[1].CalcUnlockString(session));
        Assert.DoesNotContain(log, l => l.StartsWith("Locale"));
    }

    [Fact]
    public void ConsentIsGivenByTickingThenAcceptingAndOnlyThenDoesTheIntroStart()
    {
        // Deletes the stored consent flag, so the window opens as on a first start.
        PlayerPrefs.DeleteKey("GDPR_User_viewed");
        var scene = BuildOnboarding();
        Player.Step(2);
        var gdpr = scene.gdpr;
        Assert.True(gdpr.windowRoot.activeSelf);
        Assert.False(scene.hidden.activeSelf);
        // The intro stays stopped while the window is open.
        Assert.False(scene.intro.introAnim.enabled);

        // Accepting before ticking the box does nothing.
        AimAt(scene.controller, gdpr.acceptButton.gameObject);
        Click();
        Assert.True(gdpr.windowRoot.activeSelf);
        Assert.False(GDPRDialogStatus.HasAccepted());

        AimAt(scene.controller, gdpr.checkMark.gameObject);
        Click();
        Assert.True(gdpr.checkMarkGo.activeSelf);
        // Ticking shows the tick and enables Accept, but the intro still waits.
        Assert.True(gdpr.acceptButton.GetButtonIsEnabled());
        Assert.False(scene.intro.introAnim.enabled);

        AimAt(scene.controller, gdpr.acceptButton.gameObject);
        Click();
        Assert.True(GDPRDialogStatus.HasAccepted());
        Assert.False(gdpr.windowRoot.activeSelf);
        Assert.True(scene.hidden.activeSelf);
        Assert.True(scene.intro.introAnim.enabled);
        // Accepting closes the window, shows the hidden object, starts the intro, removes the
        // laser visual and plays the intro sound.
        Assert.False(GameObject.FindObjectOfType<GvrLaserVisual>(), "the laser is off during the intro");
        Assert.Contains(log, l => l == "MasterAudio: PlaySound 'SoundFXOnboardingIntro'");

        // The next start keeps the window closed.
        Player.Reset();
        scene = BuildOnboarding();
        Player.Step(2);
        Assert.False(scene.gdpr.windowRoot.activeSelf);
        Assert.True(scene.intro.introAnim.enabled);
    }

    [Fact]
    public void HarbourTitleWaitsForConsent()
    {
        PlayerPrefs.DeleteKey("GDPR_User_viewed");
        // Without consent the harbour's title waits, even with no ending to show.
        GameData.session.GameOverReason = PlaythroughGameOverReason.NotFinished;
        var scene = BuildShipSelect(TetraPlayerShipId.Wreck);
        Player.Step(2);
        Assert.False(scene.select.logo.activeSelf);
        // A click before consent does not reveal the ships.
        Click();
        Assert.False(scene.linedUpShips[0].activeSelf);

        GDPRDialogStatus.OnPlayerAccepted();
        Player.Step(10);
        // The logo appears between 10 and 25 frames after consent.
        Assert.False(scene.select.logo.activeSelf);
        Player.Step(15);
        Assert.True(scene.select.logo.activeSelf);
        Click();
        Assert.True(scene.linedUpShips[0].activeSelf);
        // The logo was shown once; it does not come back over the ships.
        Player.Step(20);
        Assert.False(scene.select.logo.activeSelf);
    }

    [Fact]
    public void OnboardingMapSailsToTheGhostShipAndTheLostTutorialBattleReturnsToTheHarbour()
    {
        // Clears saved progress, so the tutorial has not been played before this test.
        GameData.session.ResetPersistentData();
        GDPRDialogStatus.OnPlayerAccepted();
        var scene = BuildOnboarding();
        var mapGo = new GameObject("OnboardingTutorial");
        // The map is wired while inactive and shares the onboarding controller's raycaster.
        mapGo.SetActive(false);
        var map = mapGo.AddComponent<OnboardingTutorial>();
        map.controllerRaycaster = scene.controller.GetComponent<GvrPointerPhysicsRaycaster>();
        map.tutAnim = Child(mapGo, "TutAnim").AddComponent<Animator>();
        map.NavEmpty = Child(mapGo, "NavEmpty");
        map.NavGhostShip = Child(mapGo, "NavGhostShip");
        foreach (var nav in new[] { map.NavEmpty, map.NavGhostShip })
        {
            // Both map targets get colliders on the IgnorePointerRay layer, at x = −2 and x = 2, 5
            // units ahead.
            nav.layer = LayerMask.NameToLayer("IgnorePointerRay");
            nav.AddComponent<BoxCollider>();
        }
        map.NavEmpty.transform.position = new Vector3(-2, 0, 5);
        map.NavGhostShip.transform.position = new Vector3(2, 0, 5);
        mapGo.SetActive(true);
        Player.Step(2);
        // Starting the map logs a line naming "rg_tutorial_started".
        Assert.Contains(log, l => l.Contains("rg_tutorial_started"));

        AimAt(scene.controller, map.NavEmpty);
        // Aiming alone fires only the hover trigger; sailing needs the click.
        Assert.Equal(new[] { "HoverEmpty" }, map.tutAnim.triggers);
        Click();
        Assert.Contains("GoToEmpty", map.tutAnim.triggers);
        Assert.Contains(log, l => l == "MasterAudio: PlaySound 'ShipSoundsailing'");
        // Looking away now lets go of the ghost ship, the next target.
        scene.controller.transform.position = new Vector3(0, 5, 0);
        Player.Step(1);
        Assert.Equal("UnHoverGhost", map.tutAnim.triggers[map.tutAnim.triggers.Count - 1]);
        AimAt(scene.controller, map.NavGhostShip);
        Click();
        Assert.Contains("GoToGhostShip", map.tutAnim.triggers);

        // The map animation ends by calling LoadTutorial.
        map.LoadTutorial();
        Player.Step(45);
        // The tutorial battle loads as the ship view, in battle mode.
        Assert.Equal(TetraScenes.ShipView, SceneManager.GetActiveScene().path);
        Assert.True(ShipViewMode.IsInBattle());

        // The ship view of a player new to the game runs its tutorial. Its battle steps are the
        // battle's own; here the player's ship goes down while the ghost ship has its turn.
        var built = ShipViewScene.Build(new ShipViewScene.Setup { playedTutorial = false });
        // The common setup is added without a camera to the ship view scene built by
        // ShipViewScene.Build.
        BuildCommonSceneSetup(withCamera: false);
        var tutorial = built.root.GetComponent<ShipViewTutorialInteraction>();
        Player.Step(30);
        Assert.Equal(ShipViewTutorialInteraction.ShipViewTutorialState.ShouldClickCaptain, tutorial.currentState);
        // Jumps to the ghost ship's turn and sinks the player, so one frame later the tutorial
        // reports Defeated.
        tutorial.currentState = ShipViewTutorialInteraction.ShipViewTutorialState.GhostShipsTurn;
        shipview.ShipViewGameLogic.PlayerHealth = 0;
        Player.Step(1);
        Assert.Equal(ShipViewTutorialInteraction.ShipViewTutorialState.Defeated, tutorial.currentState);
        // The ship view stays for 400 frames; by 150 more frames the harbour has loaded.
        Player.Step(400);
        Assert.Equal(TetraScenes.ShipView, SceneManager.GetActiveScene().path);
        Player.Step(150);
        Assert.Equal(TetraScenes.ShipSelection, SceneManager.GetActiveScene().path);
        Assert.Contains(log, l => l.Contains("rg_tutorial_ghostship_battle_finished"));
        // The tutorial counts as played once its map in the captain's cabin is sailed.
        Assert.False(GameData.session.HasPlayedTutorial());
        Assert.Empty(built.errors);
    }

    [Fact]
    public void TitleScreenFadesInBlinksItsPromptAndAClickSetsSail()
    {
        // A leftover ending reason, which the title screen clears to NotFinished within two
        // frames.
        GameData.session.GameOverReason = PlaythroughGameOverReason.LoseFoodDrained;
        BuildCommonSceneSetup();
        var holder = new GameObject("Holder");
        var canvas = Child(holder, "Canvas");
        var prompt = Child(canvas, "ClickToStartText");
        prompt.AddComponent<UnityEngine.UI.Text>();
        var fader = Child(canvas, "Fader").AddComponent<CanvasGroup>();
        fader.alpha = 1;
        new GameObject("TitleScreen").AddComponent<TitleScreen>();
        Player.Step(2);
        Assert.False(prompt.activeSelf);
        Assert.Equal(PlaythroughGameOverReason.NotFinished, GameData.session.GameOverReason);

        // 160 frames bring the fader from 1 to 0, and the prompt is still hidden.
        Player.Step(160);
        Assert.Equal(0f, fader.alpha);
        Assert.False(prompt.activeSelf);
        Player.Step(30);
        Assert.True(prompt.activeSelf);
        // The prompt shows 30 frames later and is off again 60 frames after that.
        Player.Step(60);
        Assert.False(prompt.activeSelf);

        Click();
        Player.Step(10);
        // Input is locked while the scene fades out, so a second click loads nothing more.
        log.Clear();
        Click();
        Player.Step(45);
        Assert.Equal(TetraScenes.CaptainsCabin, SceneManager.GetActiveScene().path);
        // The second click, made during the fade out, produces no "rg_load_level" line.
        Assert.DoesNotContain(log, l => l.Contains("rg_load_level"));
    }

    [Fact]
    public void SceneChangeFadesOutLoadsAndTheNextSceneFadesInAndFreesInput()
    {
        // With the tutorial played, the loading screen shows a tip.
        GameData.session.OnFinishedTutorial();
        var setup = BuildCommonSceneSetup();
        Player.Step(60);
        Assert.False(TBDaydreamController.disableInteractions);
        // After 60 frames the scene has faded in and input is free.
        Assert.Equal(0f, GlobalFading.Instance.alpha);

        TetraScenes.LoadCaptainsCabin();
        // The load call locks input and marks a scene change at once, before any frame passes.
        Assert.True(TBDaydreamController.disableInteractions);
        Assert.True(TetraScenes.IsChangingScene);
        var loadingText = setup.GetComponentInChildren<TextMeshProUGUI>(true);
        string tip = null;
        int frames = 0;
        // Records the loading text while it is visible, stopping at the load or after 60 frames.
        while (SceneManager.GetActiveScene().path != TetraScenes.CaptainsCabin && frames < 60)
        {
            if (loadingText.gameObject.activeInHierarchy)
                tip = loadingText.text;
            Player.Step(1);
            frames++;
        }
        // The fade to black takes its 0.6 s before the load.
        Assert.InRange(frames, 36, 45);
        Assert.StartsWith("Tip: ", tip);
        Assert.Equal(TetraScenes.CaptainsCabin, SceneManager.GetActiveScene().path);
        // Unity's == treats the destroyed old setup as null, so the load removed the old scene's
        // objects.
        Assert.True(setup == null);
        // Input stays locked after the load until the new scene fades in.
        Assert.True(TBDaydreamController.disableInteractions);

        BuildCommonSceneSetup();
        // The new scene's setup makes a fresh pointer copy and places the main camera under the
        // rig's center.
        Assert.NotNull(GameObject.Find("GvrControllerPointer(Clone)"));
        Assert.Equal("Main Camera", TBCameraRig.instance.GetActiveCameraObject().name);
        Assert.Same(TBCameraRig.instance.GetTBCenter(), Camera.main.transform.parent);
        Player.Step(60);
        Assert.False(TBDaydreamController.disableInteractions);
        // 60 frames after the load, input is free again and the scene change is over.
        Assert.False(TetraScenes.IsChangingScene);
        Assert.DoesNotContain(log, l => l.StartsWith("Error: ") || l.StartsWith("Locale"));
    }

    [Fact]
    public void ASceneWithoutCameraStillFadesInAndANewPlayerSeesNoTips()
    {
        GameData.session.ResetPersistentData();
        // Input starts locked, to show that the fade in still frees it.
        TBDaydreamController.disableInteractions = true;
        var setup = BuildCommonSceneSetup(withCamera: false);
        // The missing camera is logged as an error, and no pointer copy is made.
        Assert.Contains(log, l => l == "Error: The scene has no main camera");
        Assert.Null(GameObject.Find("GvrControllerPointer(Clone)"));
        Player.Step(60);
        Assert.False(TBDaydreamController.disableInteractions);

        var loadingText = setup.GetComponentInChildren<TextMeshProUGUI>(true);
        TetraScenes.LoadShipSelection();
        // At 39 frames the loading screen is up with plain "Loading", since a player with no
        // progress gets no tip.
        Player.Step(39);
        Assert.True(loadingText.gameObject.activeInHierarchy);
        Assert.Equal("Loading", loadingText.text);
        Player.Step(5);
        // Five more frames complete the load of the harbour.
        Assert.Equal(TetraScenes.ShipSelection, SceneManager.GetActiveScene().path);
    }
}
