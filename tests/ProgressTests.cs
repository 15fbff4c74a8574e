using System.Collections.Generic;
using EvbeDex;
using TButt;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ProgressTests : GameTest
{
    // What the game logs while a test runs, errors prefixed "Error: ".
    private readonly List<string> log = new List<string>();

    public ProgressTests()
    {
        // GameData's first use logs that the error boxes have no prefab; that is not this test's.
        GameData.session.HasPlayedTutorial();
        Application.logMessageReceived += OnLog;
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        base.Dispose();
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        log.Add(type == LogType.Error ? "Error: " + condition : condition);
    }

    // A later start of the program: the saved progress file is read again by a new session.
    private static GameDataSession NextRun()
    {
        PlayerPrefs.Reload();
        return new GameDataSession();
    }

    [Fact]
    public void FinishedTutorialBankedGoldAndUnlocksAreSeenByTheNextRun()
    {
        var session = GameData.session;
        session.ResetPersistentData();
        GameData.ResetPlaythrough(PlaythroughResetState.Reset);
        session.PlayerShipId = TetraPlayerShipId.Wreck;
        session.ChangeInventoryAmount(Inventory.CargoType.Gold, 40);
        session.OnCargoPurchase(Inventory.CargoType.Food, 7);
        session.AddUnlockedShip(TetraPlayerShipId.LittleHauler);
        session.OnFinishedTutorial();
        GameData.ResetPlaythrough(PlaythroughResetState.PlayerLost);

        var next = NextRun();
        Assert.True(next.HasPlayedTutorial());
        Assert.Equal(40, next.GoldstashPersistent);
        Assert.True(next.HasUnlockedShip(TetraPlayerShipId.LittleHauler));
        Assert.True(next.HasUnlockedShip(TetraPlayerShipId.Wreck));
        Assert.Equal(7, next.ShipUnlockData.numCargoPurchased[TetraPlayerShipId.Wreck][Inventory.CargoType.Food]);
    }

    // What a scene holds for CommonSceneSetup: a main camera, the controller pointer prefab and the
    // loading screen under VRSetup. withCamera false leaves the camera out.
    private static CommonSceneSetup BuildCommonSceneSetup(bool withCamera = true)
    {
        if (withCamera)
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
        }

        var pointerPrefab = new GameObject("GvrControllerPointer");
        pointerPrefab.AddComponent<GvrTrackedController>();
        new GameObject("Laser").AddComponent<GvrLaserPointer>().transform.SetParent(pointerPrefab.transform);

        var root = new GameObject("CommonSceneSetup");
        root.SetActive(false);
        var loadingScreen = new GameObject("LoadingScreen");
        loadingScreen.transform.SetParent(Child(root, "VRSetup").transform);
        loadingScreen.SetActive(false);
        var text = Child(Child(loadingScreen, "Canvas"), "Text");
        text.AddComponent<TextMeshProUGUI>().text = "Loading";
        text.AddComponent<LocalizedText>();
        var setup = root.AddComponent<CommonSceneSetup>();
        setup.controllerPointerPrefab = pointerPrefab;
        root.SetActive(true);
        return setup;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    [Fact]
    public void SceneChangeFadesOutLoadsAndTheNextSceneFadesInAndFreesInput()
    {
        GameData.session.OnFinishedTutorial();
        var setup = BuildCommonSceneSetup();
        Player.Step(60);
        Assert.False(TBDaydreamController.disableInteractions);
        Assert.Equal(0f, GlobalFading.Instance.alpha);

        TetraScenes.LoadCaptainsCabin();
        Assert.True(TBDaydreamController.disableInteractions);
        Assert.True(TetraScenes.IsChangingScene);
        Player.Step(30);
        Assert.NotEqual(TetraScenes.CaptainsCabin, SceneManager.GetActiveScene().path);
        Player.Step(20);
        Assert.Equal(TetraScenes.CaptainsCabin, SceneManager.GetActiveScene().path);
        Assert.True(setup == null);
        Assert.True(TBDaydreamController.disableInteractions);

        BuildCommonSceneSetup();
        Assert.NotNull(GameObject.Find("GvrControllerPointer(Clone)"));
        Assert.Equal("Main Camera", TBCameraRig.instance.GetActiveCameraObject().name);
        Assert.Same(TBCameraRig.instance.GetTBCenter(), Camera.main.transform.parent);
        Player.Step(60);
        Assert.False(TBDaydreamController.disableInteractions);
        Assert.False(TetraScenes.IsChangingScene);
        Assert.DoesNotContain(log, l => l.StartsWith("Error: ") || l.StartsWith("Locale"));
    }
}
