using System.Collections.Generic;
using System.Linq;
using encounters4;
using swordFight;
using TButt;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SwordTests : GameTest
{
    private readonly List<string> log = new List<string>();

    public SwordTests()
    {
        Application.logMessageReceived += OnLog;
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        System.IO.File.WriteAllLines("/tmp/swords-log.txt", log); // TEMP
        base.Dispose();
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        log.Add(type + ": " + condition);
    }

    // Creates the named path of children under parent (or a root) and answers the last one.
    internal static GameObject Child(GameObject parent, string path)
    {
        GameObject current = parent;
        foreach (string name in path.Split('/'))
        {
            Transform found = null;
            for (int i = 0; current != null && i < current.transform.childCount; i++)
            {
                if (current.transform.GetChild(i).name == name) found = current.transform.GetChild(i);
            }
            if (found != null)
            {
                current = found.gameObject;
                continue;
            }
            GameObject next = new GameObject(name);
            if (current != null)
            {
                next.transform.SetParent(current.transform, false);
            }
            current = next;
        }
        return current;
    }

    internal static GameObject Body(GameObject parent, string path)
    {
        GameObject go = Child(parent, path);
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<BoxCollider>();
        return go;
    }

    // The scene's camera, controller pointer and loading screen, as every VR scene holds them.
    internal static CommonSceneSetup BuildCommonScene()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject pointer = Child(prefabs, "GvrControllerPointer");
        Child(pointer, "Laser").AddComponent<GvrLaserPointer>();
        Child(pointer, "ControllerVisual");
        pointer.AddComponent<GvrTrackedController>();
        pointer.AddComponent<CommonSceneSetup.FakeArmModel>();

        GameObject setup = new GameObject("CommonSceneSetup");
        setup.SetActive(false);
        Child(setup, "VRSetup/LoadingScreen/Canvas/Text").AddComponent<EvbeDex.LocalizedText>();
        CommonSceneSetup common = setup.AddComponent<CommonSceneSetup>();
        common.controllerPointerPrefab = pointer;
        setup.SetActive(true);
        new GameObject("UiSounds").AddComponent<UiSounds>();
        return common;
    }

    // A popup with a button that the pointer can hit.
    private static GuiPopup Popup(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<TetraUi.GuiController>();
        GuiPopup popup = go.AddComponent<GuiPopup>();
        popup.guiController = go.GetComponent<TetraUi.GuiController>();
        popup.description = Child(go, "Text").AddComponent<TMPro.TextMeshProUGUI>();
        GameObject button = Child(go, "Button");
        button.layer = LayerMask.NameToLayer("SelectableObject");
        button.AddComponent<BoxCollider>();
        button.AddComponent<Image>();
        popup.button = button.AddComponent<GuiButton>();
        return popup;
    }

    // Points the controller at the object, clicks and lets go, as the player does.
    internal static void Click(GameObject target)
    {
        GvrPointerInputModule.Pointer.CurrentRaycastResult = new RaycastResult { gameObject = target, worldPosition = target.transform.position };
        Player.Step(1);
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        GvrPointerInputModule.Pointer.CurrentRaycastResult = new RaycastResult();
        Player.Step(1);
    }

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
        GameObject prefabHolder = new GameObject("SwordPrefabs");
        prefabHolder.SetActive(false);

        GameObject board = new GameObject("UIBoards");
        Child(board, "Score/ScoreBar/UISwordfightingScoreBar_Scaler");
        for (int i = 0; i < 5; i++) Child(board, "UIHealthBoard" + i + "/UICrossmark");
        for (int i = 1; i <= 3; i++) Child(board, "Score/Reward0" + i + "/Glow");
        board.AddComponent<SwordFightScoreBoard>();

        GameObject waveObject = new GameObject("WaveManager");
        waveObject.SetActive(false);
        waveObject.AddComponent<SwordFightWaveManager>();
        foreach (SwordFightWave settings in waves)
        {
            SwordFightWave wave = waveObject.AddComponent<SwordFightWave>();
            foreach (var field in typeof(SwordFightWave).GetFields())
            {
                field.SetValue(wave, field.GetValue(settings));
            }
        }
        waveObject.SetActive(true);

        GameObject root = new GameObject("SwordFight");
        root.SetActive(false);
        Child(root, "PlayerSword/MeasurePoint");
        GameObject collider = Body(root, "PlayerSword/Collider");
        collider.AddComponent<ColliderCollisionEvent>();
        Child(root, "PlayerSword/Trigger").AddComponent<ColliderTriggerEvent>();
        for (int i = 0; i < 4; i++) Child(root, "StackedBarrelSpawnPoints/Stack" + i).transform.position = new Vector3(i * 20 - 30, 0, 30);
        var runnerSpawns = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            runnerSpawns[i] = Child(root, "RunnerSpawnPoints/Runner" + i);
            runnerSpawns[i].transform.position = new Vector3(i * 2 - 1, 0, 10);
            runnerSpawns[i].transform.forward = new Vector3(0, 0, -1);
        }
        GameObject throwerSpawn = Child(root, "ThrowerSpawnPoints/Thrower0");
        throwerSpawn.transform.position = new Vector3(0, 3, 12);
        throwerSpawn.transform.forward = new Vector3(0, 0, -1);

        GameObject guiObject = Child(root, "SwordFightGUI");
        guiObject.transform.position = new Vector3(0, 0, 3);
        SwordfightGUI gui = guiObject.AddComponent<SwordfightGUI>();
        gui.startScreen = Popup(guiObject, "StartScreen");
        gui.endScreen = Popup(guiObject, "EndScreen");

        root.AddComponent<SwordFightScoring>();
        root.AddComponent<SwordFightSoundManager>();
        SwordPrefabs prefabs = root.AddComponent<SwordPrefabs>();
        prefabs.RunnerPrefab = Child(prefabHolder, "Runner");
        prefabs.RunnerPrefab.AddComponent<Animator>();
        Body(prefabs.RunnerPrefab, "Hips");
        prefabs.ThrowerPrefab = Child(prefabHolder, "Thrower");
        prefabs.ThrowerPrefab.AddComponent<Animator>();
        Body(prefabs.ThrowerPrefab, "Hips");
        Child(prefabs.ThrowerPrefab, "ThrowSpawn");
        prefabs.BottlePrefab = Body(prefabHolder, "Bottle");
        prefabs.BarrelPrefab = Body(prefabHolder, "Barrel");
        prefabs.StackedBarrelPrefab = Child(prefabHolder, "StackedBarrels");
        Body(prefabs.StackedBarrelPrefab, "Barrel");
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
        Player.Step(1);

        return new Fight { logic = logic, gui = gui, swordCollider = collider, runnerSpawns = runnerSpawns, board = board };
    }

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

    private static IEnumerable<HittableObject> Spawned(HittableObject.HittableType type)
    {
        return Object.FindObjectsOfType<HittableObject>().Where(h => h.isSpawned && h.type == type);
    }

    // Sends the collision the physics engine would report when the sword touches the object.
    private static void SwordHits(Fight fight, HittableObject target)
    {
        GameObject part = target.childColliders[0].gameObject;
        Collider sword = fight.swordCollider.GetComponent<Collider>();
        part.SendMessage("OnCollisionEnter", new Collision(sword, new ContactPoint(part.transform.position, sword)));
    }

    [Fact]
    public void SwordFightWonIsWrittenIntoTheEncounterAndLeavesForTheCabin()
    {
        var encounter = new Encounter { encounterType = EncounterType.SwordFight };
        GameData.session.EncounterQueue.Clear();
        GameData.session.EncounterQueue.Enqueue(encounter);
        Fight fight = BuildSwordFight(Wave(1, 1));

        Assert.True(fight.gui.startScreen.gameObject.activeSelf);
        Click(fight.gui.startScreen.button.gameObject);
        Assert.False(fight.gui.startScreen.gameObject.activeSelf);
        Assert.Contains(log, l => l.Contains("StartPlaylist 'SwordFight'"));

        Player.Step(60);
        HittableObject runner = Spawned(HittableObject.HittableType.Body).Single();
        SwordHits(fight, runner);
        Player.Step(1);
        Assert.Equal(HittableObject.HittableType.Ragdoll, runner.type);
        Assert.Contains(log, l => l.Contains("'GruntMale' at " + runner.name));

        Player.Step(6 * 60);
        Assert.True(fight.gui.endScreen.gameObject.activeSelf);
        Assert.Equal("You survived!", fight.gui.endScreen.description.text);
        Assert.Equal(SwordFightOutcome.PlayerVictoryLevel0, encounter.swordFightOutcome);

        Click(fight.gui.endScreen.button.gameObject);
        Player.Step(60);
        Assert.Equal(TetraScenes.CaptainsCabin, SceneManager.GetActiveScene().path);
    }
}
