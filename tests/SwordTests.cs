/*
 * Builds the sword fight and sandbank scenes from bare GameObjects, inactive placeholder prefabs
 * and components wired by hand. It then plays them through clicks, simulated controller presses,
 * OnCollisionEnter messages sent to hit parts, and stepping. The builders return a Fight or a
 * Sandbank holding the objects the tests later move or read. Results are checked through several
 * things: the popups, the health board crossmarks, the active scene path, an Encounter queued
 * beforehand that receives the fight's outcome, and substrings of the log recorded in the
 * constructor. Each builder steps once after activation, so a returned scene has already run its
 * start-up.
 */
using System.Collections.Generic;
using System.Linq;
using encounters4;
using swordFight;
using TButt;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SwordTests : GameTest
{
    /// <summary>
    /// Log lines captured for this test. Assertions match them by substring, both for sound cues
    /// such as 'GruntMale' and for hit reports.
    /// </summary>
    private readonly List<string> log;

    public SwordTests()
    {
        log = RecordLog();
    }

    /// <summary>
    /// The child at the path gets a kinematic Rigidbody and a BoxCollider, so it can take part in
    /// collisions without being moved by physics. It is used for the sword collider, the
    /// placeholder prefabs and the chest lock parts.
    /// </summary>
    internal static GameObject Body(GameObject parent, string path)
    {
        GameObject go = Child(parent, path);
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<BoxCollider>();
        return go;
    }

    // A popup with a button that the pointer can hit.
    private static GuiPopup Popup(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        // The GuiController is added before the GuiPopup so that the popup's guiController field
        // can be wired to it by hand on the next lines.
        go.AddComponent<TetraUi.GuiController>();
        GuiPopup popup = go.AddComponent<GuiPopup>();
        popup.guiController = go.GetComponent<TetraUi.GuiController>();
        popup.description = Child(go, "Text").AddComponent<TMPro.TextMeshProUGUI>();
        popup.button = Button(go, "Button");
        return popup;
    }

    /// <summary>
    /// Holds what a test needs after building: the logic; the GUI, whose start and end popups get
    /// clicked; the sword collider that SwordHits reports as the other party; the two runner spawn
    /// points, which one test moves; and the score board that Lives reads.
    /// </summary>
    private class Fight
    {
        public SwordFightGameLogic logic;
        public SwordfightGUI gui;
        public GameObject swordCollider;
        public GameObject[] runnerSpawns;
        public GameObject board;
    }

    // The sword fight scene: the logic with its children, the wave manager, the score boards and
    // placeholder prefabs. Spawn points stand 10 m ahead, facing the player.
    private static Fight BuildSwordFight(params SwordFightWave[] waves)
    {
        BuildCommonScene();
        // The placeholder prefabs sit under this inactive holder, so they stay dormant in the
        // scene while the fight keeps references to them.
        GameObject prefabHolder = new GameObject("SwordPrefabs");
        prefabHolder.SetActive(false);

        // Score is created first, so UIHealthBoard0 to UIHealthBoard4 become board children 1 to
        // 5, which are the indices Lives reads.
        GameObject board = new GameObject("UIBoards");
        Child(board, "Score/ScoreBar/UISwordfightingScoreBar_Scaler");
        for (int i = 0; i < 5; i++) Child(board, "UIHealthBoard" + i + "/UICrossmark");
        for (int i = 1; i <= 3; i++) Child(board, "Score/Reward0" + i + "/Glow");
        board.AddComponent<SwordFightScoreBoard>();

        // The wave object stays inactive while its waves are attached. The manager and the waves
        // therefore wake only on activation, with every wave's settings already copied.
        GameObject waveObject = new GameObject("WaveManager");
        waveObject.SetActive(false);
        waveObject.AddComponent<SwordFightWaveManager>();
        foreach (SwordFightWave settings in waves)
        {
            SwordFightWave wave = waveObject.AddComponent<SwordFightWave>();
            // Copies every public field of the given settings onto the wave component attached
            // here. The settings components made by Wave stay on their own WaveSettings objects.
            foreach (var field in typeof(SwordFightWave).GetFields())
            {
                field.SetValue(wave, field.GetValue(settings));
            }
        }
        waveObject.SetActive(true);

        // The fight root stays inactive until every child, prefab reference and component is in
        // place, so nothing on it wakes up half wired.
        GameObject root = new GameObject("SwordFight");
        root.SetActive(false);
        Child(root, "PlayerSword/MeasurePoint");
        GameObject collider = Body(root, "PlayerSword/Collider");
        collider.AddComponent<ColliderCollisionEvent>();
        Child(root, "PlayerSword/Trigger").AddComponent<ColliderTriggerEvent>();
        // Four stacked-barrel spawn points 30 m ahead: i = 0..3 gives x = -30, -10, 10 and 30.
        for (int i = 0; i < 4; i++) Child(root, "StackedBarrelSpawnPoints/Stack" + i).transform.position = new Vector3(i * 20 - 30, 0, 30);
        var runnerSpawns = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Two runner spawns at x = -1 and x = 1, 10 m ahead, turned to face back along -z
            // toward the origin.
            runnerSpawns[i] = Child(root, "RunnerSpawnPoints/Runner" + i);
            runnerSpawns[i].transform.position = new Vector3(i * 2 - 1, 0, 10);
            runnerSpawns[i].transform.forward = new Vector3(0, 0, -1);
        }
        GameObject throwerSpawn = Child(root, "ThrowerSpawnPoints/Thrower0");
        // The thrower spawn sits 3 m up and 12 m ahead, facing -z.
        throwerSpawn.transform.position = new Vector3(0, 3, 12);
        throwerSpawn.transform.forward = new Vector3(0, 0, -1);

        GameObject guiObject = Child(root, "SwordFightGUI");
        // The GUI stands 3 m ahead of the origin, between the player and the spawns.
        guiObject.transform.position = new Vector3(0, 0, 3);
        SwordfightGUI gui = guiObject.AddComponent<SwordfightGUI>();
        gui.startScreen = Popup(guiObject, "StartScreen");
        gui.endScreen = Popup(guiObject, "EndScreen");

        root.AddComponent<SwordFightScoring>();
        root.AddComponent<SwordFightSoundManager>();
        SwordPrefabs prefabs = root.AddComponent<SwordPrefabs>();
        prefabs.RunnerPrefab = Body(prefabHolder, "Runner");
        prefabs.RunnerPrefab.AddComponent<Animator>();
        prefabs.ThrowerPrefab = Body(prefabHolder, "Thrower");
        prefabs.ThrowerPrefab.AddComponent<Animator>();
        Child(prefabs.ThrowerPrefab, "ThrowSpawn");
        prefabs.BottlePrefab = Body(prefabHolder, "Bottle");
        prefabs.BarrelPrefab = Body(prefabHolder, "Barrel");
        prefabs.StackedBarrelPrefab = Body(prefabHolder, "StackedBarrels");
        prefabs.FXBrokenBottlePrefab = Child(prefabHolder, "FXBottle");
        prefabs.FXBrokenBottlePrefab.AddComponent<ParticleSystem>();
        prefabs.FXBarrelExplosion = Child(prefabHolder, "FXBarrel");
        prefabs.FXBarrelExplosion.AddComponent<ParticleSystem>();
        prefabs.FXBarrelStackedExplosion = Child(prefabHolder, "FXStacked");
        Child(prefabs.FXBarrelStackedExplosion, "Particles").AddComponent<ParticleSystem>();
        prefabs.HoldingBottleRig = Child(prefabHolder, "HoldingBottleRig");
        Child(prefabs.HoldingBottleRig, "RotationHolder/Bottle");
        root.AddComponent<GvrPointerPhysicsRaycaster>();
        SwordFightGameLogic logic = root.AddComponent<SwordFightGameLogic>();
        root.SetActive(true);
        // One step after activation runs the scene's start-up. The first fight test expects the
        // start screen to be showing at this point.
        Player.Step(1);

        return new Fight { logic = logic, gui = gui, swordCollider = collider, runnerSpawns = runnerSpawns, board = board };
    }

    /// <summary>
    /// Settings for one wave, on a holder of its own that BuildSwordFight copies from. Each count
    /// is a range (n, n + 1); for example, runners = 2 gives (2, 3). Spawn intervals have equal
    /// ends, so they are fixed at 0.5 for runners and 1 for throwers and barrels.
    /// </summary>
    private static SwordFightWave Wave(int number, int runners, int throwers = 0, int barrels = 0)
    {
        GameObject holder = new GameObject("WaveSettings");
        SwordFightWave wave = holder.AddComponent<SwordFightWave>();
        wave.waveNumber = number;
        wave.numRunnersToSpawn = new Vector2(runners, runners + 1);
        wave.runnerSpawnInterval = new Vector2(0.5f, 0.5f);
        wave.numThrowersToSpawn = new Vector2(throwers, throwers + 1);
        wave.throwersSpawnInterval = new Vector2(1, 1);
        wave.numBarrelsToSpawn = new Vector2(barrels, barrels + 1);
        wave.barrelsSpawnInterval = new Vector2(1, 1);
        return wave;
    }

    /// <summary>A started fight whose one wave sends a thrower that throws bottles only, and often.</summary>
    private static Fight StartBottleThrowerFight(int waveNumber)
    {
        // A wave of no runners and one thrower. With the barrel chance at 0, every throw is a
        // bottle, and the 0.2 pauses and intervals make throws come quickly.
        SwordFightWave wave = Wave(waveNumber, 0, 1);
        wave.chanceOfBarrelOverBottle = 0;
        wave.pauseBetweenThrowings = new Vector2(0.2f, 0.2f);
        wave.throwInterval = new Vector2(0.2f, 0.2f);
        Fight fight = BuildSwordFight(wave);
        Click(fight.gui.startScreen.button.gameObject);
        return fight;
    }

    /// <summary>
    /// Spawned HittableObjects of one type. FindObjectsOfType skips inactive objects, and the
    /// isSpawned filter also drops entries that are present but not in play.
    /// </summary>
    private static IEnumerable<HittableObject> Spawned(HittableObject.HittableType type)
    {
        return Object.FindObjectsOfType<HittableObject>().Where(h => h.isSpawned && h.type == type);
    }

    // Sends the collision the physics engine would report when the sword touches the object.
    private static void SwordHits(Fight fight, HittableObject target)
    {
        // The message goes to the target's first child collider, with the sword collider as the
        // other party and the contact at that part's position.
        GameObject part = target.childColliders[0].gameObject;
        Collider sword = fight.swordCollider.GetComponent<Collider>();
        part.SendMessage("OnCollisionEnter", new Collision(sword, new ContactPoint(part.transform.position, sword)));
    }

    // Lives left, as the board shows them: one uncrossed mark each.
    private static int Lives(Fight fight)
    {
        // Board child 1 + i is UIHealthBoard i, and its child 0 is the crossmark. An inactive
        // crossmark counts as a life, so with one crossmark shown the count is 5 - 1 = 4.
        int lives = 0;
        for (int i = 0; i < 5; i++)
        {
            if (!fight.board.transform.GetChild(1 + i).GetChild(0).gameObject.activeSelf) lives++;
        }
        return lives;
    }

    /// <summary>
    /// Same as SwordHits, but any object with a collider can be the other party; here it is a
    /// bottle the player threw.
    /// </summary>
    private static void HitBy(HittableObject target, GameObject hitter)
    {
        GameObject part = target.childColliders[0].gameObject;
        Collider other = hitter.GetComponent<Collider>();
        part.SendMessage("OnCollisionEnter", new Collision(other, new ContactPoint(part.transform.position, other)));
    }

    [Fact]
    public void SwordFightWonIsWrittenIntoTheEncounterAndLeavesForTheCabin()
    {
        // The encounter is queued so the fight has somewhere to write its outcome, which is read
        // back at the end.
        var encounter = new Encounter { encounterType = EncounterType.SwordFight };
        GameData.session.EncounterQueue.Clear();
        GameData.session.EncounterQueue.Enqueue(encounter);
        Fight fight = BuildSwordFight(Wave(1, 1));

        Assert.True(fight.gui.startScreen.gameObject.activeSelf);
        Click(fight.gui.startScreen.button.gameObject);
        Assert.False(fight.gui.startScreen.gameObject.activeSelf);
        Assert.Contains(log, l => l.Contains("StartPlaylist 'SwordFight'"));

        // 80 steps let the wave's runner appear; Single fails if none or more than one has
        // spawned.
        Player.Step(80);
        HittableObject runner = Spawned(HittableObject.HittableType.Body).Single();
        SwordHits(fight, runner);
        Player.Step(1);
        // One step after the hit, the runner's type has turned from Body into Ragdoll.
        Assert.Equal(HittableObject.HittableType.Ragdoll, runner.type);
        Assert.Contains(log, l => l.Contains("'GruntMale' at " + runner.name));

        // 6 * 60 = 360 steps let the wave run out and the end screen appear with the level 0
        // victory.
        Player.Step(6 * 60);
        Assert.True(fight.gui.endScreen.gameObject.activeSelf);
        Assert.Equal("You survived!", fight.gui.endScreen.description.text);
        Assert.Equal(SwordFightOutcome.PlayerVictoryLevel0, encounter.swordFightOutcome);

        // Leaving from the end screen loads the captain's cabin within 60 steps.
        Click(fight.gui.endScreen.button.gameObject);
        Player.Step(60);
        Assert.Equal(TetraScenes.CaptainsCabin, SceneManager.GetActiveScene().path);
    }

    [Fact]
    public void RunnersThatGetPastThePlayerCostALifeEachUntilTheFightIsLost()
    {
        var encounter = new Encounter { encounterType = EncounterType.SwordFight };
        GameData.session.EncounterQueue.Clear();
        GameData.session.EncounterQueue.Enqueue(encounter);
        Fight fight = BuildSwordFight(Wave(1, 5));
        // Both runner spawns move from z 10 to z -2.9, behind the origin, so runners need little
        // time to get past. The first one costs a life within 15 steps.
        foreach (GameObject spawn in fight.runnerSpawns) spawn.transform.position = new Vector3(0, 0, -2.9f);
        Click(fight.gui.startScreen.button.gameObject);

        Player.Step(15);
        Assert.Equal(4, Lives(fight));
        // Up to 300 steps are allowed for all five lives to go; the defeat text, outcome and
        // losing cue follow.
        Assert.True(StepUntil(() => fight.gui.endScreen.gameObject.activeSelf, 300));
        Assert.Equal(0, Lives(fight));
        Assert.Equal("You were defeated!", fight.gui.endScreen.description.text);
        Assert.Equal(SwordFightOutcome.PlayerDefeatLevel0, encounter.swordFightOutcome);
        Assert.Contains(log, l => l.Contains("'LosingTail'"));
    }

    [Fact]
    public void ThrownBottleBlowsUpARollingBarrelAndTheBlastScoresTheRunnerBesideIt()
    {
        Fight fight = BuildSwordFight(Wave(1, 1, 0, 1));
        Click(fight.gui.startScreen.button.gameObject);
        // After 70 steps the wave has sent its one runner and its one barrel; the runner is then
        // put 1 m beside the barrel.
        Player.Step(70);
        HittableObject barrel = Spawned(HittableObject.HittableType.Barrel).Single();
        HittableObject runner = Spawned(HittableObject.HittableType.Body).Single();
        runner.transform.position = barrel.transform.position + new Vector3(1, 0, 0);

        // Pressing the click button hides PlayerSword, the sword collider's parent, while a bottle
        // is held.
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        Assert.False(fight.swordCollider.transform.parent.gameObject.activeSelf);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);
        // Releasing throws the bottle, named with a Player_ prefix, at 10 m/s along +z; 20 steps
        // later the sword shows again.
        HittableObject bottle = Object.FindObjectsOfType<HittableObject>().Single(h => h.name.StartsWith("Player_"));
        Assert.Equal(10f, bottle.GetComponent<Rigidbody>().velocity.z, 3);
        Player.Step(20);
        Assert.True(fight.swordCollider.transform.parent.gameObject.activeSelf);

        // A second throw within half a second of the first is refused.
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        Assert.True(fight.swordCollider.transform.parent.gameObject.activeSelf);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);

        // The runner is placed beside the barrel again, since it has kept moving since the first
        // placement.
        runner.transform.position = barrel.transform.position + new Vector3(1, 0, 0);
        // The thrown bottle, reported as hitting the barrel, despawns it. The blast then scores
        // the runner 1 m away and flings it upward.
        HitBy(barrel, bottle.gameObject);
        Player.Step(1);
        Assert.False(barrel.isSpawned);
        Assert.True(runner.isHit);
        Assert.Contains(log, l => l.Contains("bottle hit barrel"));
        Assert.Contains(log, l => l.Contains("explosion hit runner, stacked: False"));
        Assert.Contains(log, l => l.Contains("'ScreamFlyAway' at " + runner.name));
        Assert.True(runner.GetComponent<Rigidbody>().velocity.y > 0);
    }

    [Fact]
    public void BottleFromAThrowerCostsALifeUnlessTheSwordKnocksItAway()
    {
        Fight fight = StartBottleThrowerFight(1);

        // The first bottle is left alone, and within 200 steps of its spawn a life is lost.
        Assert.True(StepUntil(() => Spawned(HittableObject.HittableType.Bottle).Any(), 400));
        Assert.Contains(log, l => l.Contains("'SwordSwish'"));
        Assert.True(StepUntil(() => Lives(fight) == 4, 200));

        Assert.True(StepUntil(() => Spawned(HittableObject.HittableType.Bottle).Any(), 400));
        // The second bottle is hit with the sword 90 steps into its flight; 120 steps later the
        // lives are still 4.
        HittableObject bottle = Spawned(HittableObject.HittableType.Bottle).Single();
        Player.Step(90);
        SwordHits(fight, bottle);
        Player.Step(120);
        Assert.Equal(4, Lives(fight));
        Assert.Contains(log, l => l.Contains("Sword hit bottle"));
        Assert.Contains(log, l => l.Contains("'HitFlask' at " + bottle.name));
    }

    [Fact]
    public void StackedBarrelBlastScoresEachRunnerInReachAndTheFightEndsTwoLevelsUp()
    {
        var encounter = new Encounter { encounterType = EncounterType.SwordFight };
        GameData.session.EncounterQueue.Clear();
        GameData.session.EncounterQueue.Enqueue(encounter);
        Fight fight = BuildSwordFight(Wave(1, 2));
        Click(fight.gui.startScreen.button.gameObject);
        // After 100 steps the stacks are spawned and both runners of Wave(1, 2) are out.
        Player.Step(100);
        HittableObject stack = Spawned(HittableObject.HittableType.StackedBarrel).First();
        HittableObject[] runners = Spawned(HittableObject.HittableType.Body).ToArray();
        Assert.Equal(2, runners.Length);
        // One runner stands 3 m to the side of the stack and one 7 m toward the origin. Both are
        // within the stacked blast, so two stacked hits are logged.
        runners[0].transform.position = stack.transform.position + new Vector3(3, 0, 0);
        runners[1].transform.position = stack.transform.position + new Vector3(0, 0, -7);

        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);
        HittableObject bottle = Object.FindObjectsOfType<HittableObject>().Single(h => h.name.StartsWith("Player_"));
        // As in the single barrel test, the player's own bottle is what hits the stack.
        HitBy(stack, bottle.gameObject);
        Player.Step(1);
        Assert.Contains(log, l => l.Contains("'GasExplosion'"));
        Assert.Equal(2, log.Count(l => l.Contains("explosion hit runner, stacked: True")));
        // The stack that was hit is no longer spawned, and three others remain.
        Assert.Equal(3, Spawned(HittableObject.HittableType.StackedBarrel).Count());

        // With both runners scored by one blast, the fight ends within 16 * 60 = 960 steps at
        // PlayerVictoryLevel2.
        Assert.True(StepUntil(() => fight.gui.endScreen.gameObject.activeSelf, 16 * 60));
        Assert.Equal("Great swordsmanship!", fight.gui.endScreen.description.text);
        Assert.Equal(SwordFightOutcome.PlayerVictoryLevel2, encounter.swordFightOutcome);
    }

    /// <summary>
    /// The island objects a test points at or moves, together with the logic, which exposes the
    /// player and controllerObjParent.
    /// </summary>
    private class Sandbank
    {
        public SandbankLogic logic;
        public GameObject node, chest, coconut, backToShip, goBackGui;
    }

    // The island: the player with its fade sprite, a teleport node, the chest, a coconut and the
    // way back to the ship, all in front of the start position.
    private static Sandbank BuildSandbank()
    {
        BuildCommonScene();
        // A CenterEyeAnchor is placed under the camera holder, and the current ship's prefab name
        // is served a bare Ship object through Resources.
        Child(GameObject.Find("CameraHolder"), "OVRCameraRig(Clone)/TrackingSpace/CenterEyeAnchor");
        Resources.Provide(GameData.PlayerShips[GameData.session.PlayerShipId].prefabName, new GameObject("Ship"));
        new GameObject("SandbankSounds").AddComponent<SandbankSounds>();
        GameObject interaction = new GameObject("SandbankInteraction");
        interaction.AddComponent<GvrPointerPhysicsRaycaster>();
        interaction.AddComponent<SandbankInteraction>();

        var island = new Sandbank();
        // Layout: the back-to-ship collider is 6 m behind the origin and the node is at (-3, 0,
        // 6). The chest is at (-4.5, 0, 7), about 1.8 m from the node (sqrt(1.5² + 1²)), and the
        // coconut is at (1.5, 0, 1).
        GameObject root = new GameObject("Sandbank");
        Child(root, "Player/FadeSprite").AddComponent<SpriteRenderer>();
        Child(root, "ShipPosition");
        island.backToShip = Child(root, "BackToShipCollider");
        island.backToShip.transform.position = new Vector3(0, 0, -6);
        island.backToShip.AddComponent<BoxCollider>();

        island.node = Child(root, "Node");
        island.node.transform.position = new Vector3(-3, 0, 6);
        island.node.AddComponent<BoxCollider>();
        Child(island.node, "NodeHighlighted").SetActive(false);
        island.node.AddComponent<SandbankNode>();

        island.chest = Child(root, "Chest");
        island.chest.transform.position = new Vector3(-4.5f, 0, 7);
        island.chest.AddComponent<BoxCollider>();
        island.chest.AddComponent<Animator>();
        Child(island.chest, "Highlighted").SetActive(false);
        Child(island.chest, "Meter").AddComponent<MeshRenderer>();
        Body(island.chest, "Lid/Lock/LockGeo");
        Body(island.chest, "Lid/Lock/ShackleGeo");
        island.chest.AddComponent<Chest>();

        island.coconut = Child(root, "Coconut");
        island.coconut.transform.position = new Vector3(1.5f, 0, 1);
        island.coconut.AddComponent<BoxCollider>();
        island.coconut.AddComponent<Rigidbody>();
        Child(island.coconut, "Highlighted").SetActive(false);
        island.coconut.AddComponent<PickUpAndThrowObject>();

        island.goBackGui = Child(root, "GoBackGui");
        // goBackGui starts hidden; pointing at BackToShipCollider shows it.
        island.goBackGui.SetActive(false);
        island.logic = root.AddComponent<SandbankLogic>();
        // goBackGui and startPosition are set on SandbankLogic by hand before the step that starts
        // the island.
        island.logic.goBackGui = island.goBackGui;
        island.logic.startPosition = Child(root, "Start").transform;
        Player.Step(1);
        return island;
    }

    [Fact]
    public void SandbankTeleportChestAndCoconutThenBackToTheCabin()
    {
        Sandbank island = BuildSandbank();
        GameObject player = island.logic.player;
        // The logic's player object becomes the parent of CameraHolder, so moving the player moves
        // the camera.
        Assert.Same(player.transform, GameObject.Find("CameraHolder").transform.parent);

        // Holding on the chest from the start position is too far away: nothing opens.
        PointAt(island.chest);
        Assert.False(Child(island.chest, "Highlighted").activeSelf);
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        // A 90-step hold on the chest from the start position leaves its animator without an Open
        // trigger.
        Player.Step(90);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Assert.DoesNotContain("Open", island.chest.GetComponent<Animator>().triggers);

        // Pointing highlights the node. Holding for 10 steps shows the fade sprite with alpha
        // above 0.4, and 45 steps after release the player stands on the node with the fade gone.
        PointAt(island.node);
        Assert.True(Child(island.node, "NodeHighlighted").activeSelf);
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(10);
        SpriteRenderer fade = Object.FindObjectsOfType<SpriteRenderer>().Single();
        Assert.True(fade.gameObject.activeSelf && fade.color.a > 0.4f);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(45);
        Assert.Equal(island.node.transform.position, player.transform.position);
        Assert.False(fade.gameObject.activeSelf);
        Assert.Contains(log, l => l.Contains("'Teleport'"));

        int gold = GameData.session.GetInventoryAmount(Inventory.CargoType.Gold);
        PointAt(island.chest);
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        // From the node, a 30-step hold on the chest is too short and leaves Opening false. A
        // 65-step hold opens it, plays OpenChest and adds 40 to 45 gold.
        Player.Step(30);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);
        Assert.False(island.chest.GetComponent<Animator>().GetBool("Opening"));
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(65);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Assert.Contains("Open", island.chest.GetComponent<Animator>().triggers);
        Assert.Contains(log, l => l.Contains("'OpenChest'"));
        Assert.InRange(GameData.session.GetInventoryAmount(Inventory.CargoType.Gold) - gold, 40, 45);

        PointAt(island.coconut);
        // Pressing on the coconut parents it to controllerObjParent. Releasing unparents it with a
        // nonzero velocity, which is the throw.
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        Assert.Same(island.logic.controllerObjParent.transform, island.coconut.transform.parent);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);
        Assert.Null(island.coconut.transform.parent);
        Assert.True(island.coconut.GetComponent<Rigidbody>().velocity.magnitude > 0);

        PointAt(island.backToShip);
        Assert.True(island.goBackGui.activeSelf);
        // Clicking the back-to-ship collider loads the captain's cabin within 60 steps.
        Click(island.backToShip);
        Player.Step(60);
        Assert.Equal(TetraScenes.CaptainsCabin, SceneManager.GetActiveScene().path);
    }

    [Fact]
    public void ThrowersOfTheFirstWaveThrowAndAThrowerHitWhileWindingUpGivesItsBottleBack()
    {
        // Wave number 0 with one bottle thrower. The wait, up to 400 steps, ends on the first
        // spawned thrower whose animator has a Throw trigger.
        Fight fight = StartBottleThrowerFight(0);
        HittableObject thrower = null;
        Assert.True(StepUntil(() => (thrower = Object.FindObjectsOfType<HittableObject>().FirstOrDefault(h => h.isSpawned && h.Label == "Thrower" && h.anim.triggers.Contains("Throw"))) != null, 400));
        // The sword hits the thrower while its throw is under way; 7 * 60 = 420 steps later it has
        // despawned.
        SwordHits(fight, thrower);
        Player.Step(2);
        Assert.True(thrower.isHit);
        Player.Step(7 * 60);
        Assert.False(thrower.isSpawned);
        // GetComponentsInChildren with true also finds inactive objects, so the pooled bottles
        // under SpawnedObjectsHolder count. Three bottles that are not spawned are there, and each
        // can be thrown.
        var bottles = GameObject.Find("SpawnedObjectsHolder").GetComponentsInChildren<ThrowableObject>(true).Where(t => t.hittableObject.type == HittableObject.HittableType.Bottle && !t.hittableObject.isSpawned).ToList();
        Assert.Equal(3, bottles.Count);
        Assert.All(bottles, b => Assert.True(b.CanThrow()));
    }

    [Fact]
    public void AChestReleasedOutOfReachStopsOpening()
    {
        Sandbank island = BuildSandbank();
        GameObject player = island.logic.player;
        // The player starts on the node, within reach of the chest, and is moved to (0, 0, -20)
        // after a 30-step hold. After release the chest neither opens nor keeps Opening set.
        player.transform.position = island.node.transform.position;
        PointAt(island.chest);
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(30);
        player.transform.position = new Vector3(0, 0, -20);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(60);
        Assert.DoesNotContain("Open", island.chest.GetComponent<Animator>().triggers);
        Assert.False(island.chest.GetComponent<Animator>().GetBool("Opening"));
    }
}
