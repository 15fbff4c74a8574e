using System.Linq;
using shipview;
using TButt;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Xunit;
using Xunit.Abstractions;

public class BattleEndTests : GameTest
{
    readonly ITestOutputHelper output;
    public BattleEndTests(ITestOutputHelper output) { this.output = output; }

    public override void Dispose()
    {
        GvrPointerInputModule.Pointer.CurrentRaycastResult = new RaycastResult();
        base.Dispose();
    }

    static ShipViewScene.Built Build(ShipViewScene.Setup setup = null)
    {
        GameData.session.ResetPlaythroughData(PlaythroughResetState.Reset);
        var scene = ShipViewScene.Build(setup);
        new GameObject("CameraRig").AddComponent<TBCameraRig>();
        // The game keeps its ship definitions among its resources; the session reads the layout there.
        Resources.Provide(ShipViewResourceManager.pathPlayerShipInsides + "/" + TetraPlayerShipId.SeaLion, scene.builder.fallbackShipDefinition);
        return scene;
    }

    // The camera rig, controller pointer and loading screen that every VR scene holds.
    static void CommonScene()
    {
        var prefabs = new GameObject("CommonPrefabs");
        prefabs.SetActive(false);
        var pointer = ShipViewScene.Child(prefabs, "GvrControllerPointer");
        ShipViewScene.Child(pointer, "Laser").AddComponent<GvrLaserPointer>();
        pointer.AddComponent<GvrTrackedController>();
        pointer.AddComponent<CommonSceneSetup.FakeArmModel>();
        var setup = new GameObject("CommonSceneSetup");
        setup.SetActive(false);
        var text = ShipViewScene.Child(ShipViewScene.Child(ShipViewScene.Child(ShipViewScene.Child(setup, "VRSetup"), "LoadingScreen"), "Canvas"), "Text");
        text.AddComponent<TextMeshProUGUI>();
        text.AddComponent<EvbeDex.LocalizedText>();
        setup.AddComponent<CommonSceneSetup>().controllerPointerPrefab = pointer;
        setup.SetActive(true);
    }

    static void PointAt(GameObject target)
    {
        GvrPointerInputModule.Pointer.CurrentRaycastResult = new RaycastResult { gameObject = target, worldPosition = target.transform.position };
        Player.Step(1);
    }

    static GameObject VoodooPrefab(ShipViewScene.Built scene, Inventory.VoodooType type)
    {
        var go = ShipViewScene.Child(scene.prefabHolder, "Voodoo" + type);
        ShipViewScene.Child(go, "CannonActive");
        ShipViewScene.Child(go, "CannonDestroyed1");
        ShipViewScene.Child(go, "CannonDestroyed2");
        ShipViewScene.Child(go, "DudeGraphicsHighlighted");
        ShipViewScene.Child(go, "DudeGraphicsSelected");
        ShipViewScene.Child(go, "UIOutOfCharges");
        ProgressMeter cooldown = null;
        foreach (string meter in new[] { "GUIReloadCannonMeter", "GUICooldownMeter" }) {
            var m = ShipViewScene.Child(go, meter);
            m.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            cooldown = m.AddComponent<ProgressMeter>();
        }
        go.AddComponent<BoxCollider>();
        go.AddComponent<SpellSpawnSeaMonster>();
        go.AddComponent<VisualVoodoo>().cooldownProgressMeter = cooldown;
        return go;
    }

    static GameObject KrakenPrefab(ShipViewScene.Built scene)
    {
        var go = ShipViewScene.Child(scene.prefabHolder, "SeaMonster");
        var model = ShipViewScene.Child(go, "Model");
        var controller = new RuntimeAnimatorController();
        controller.animationClips = new[] { new AnimationClip { name = "Swim", length = 2 }, new AnimationClip { name = "Attack", length = 1 }, new AnimationClip { name = "Swim2", length = 1 } };
        var animator = model.AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        var monster = go.AddComponent<SeaMonster>();
        monster.animator = animator;
        monster.seaMonsterShadowTransform = ShipViewScene.Child(go, "Shadow").transform;
        return go;
    }

    static GuiButton Button(GameObject parent, string name)
    {
        var go = ShipViewScene.Child(parent, name);
        go.layer = LayerMask.NameToLayer("SelectableObject");
        go.AddComponent<BoxCollider>();
        go.AddComponent<Image>();
        return go.AddComponent<GuiButton>();
    }

    /// <summary>The equip picker of management mode, as the scene's prefab holds it, put in place of the blank one.</summary>
    static GuiManagementView EquipPicker(ShipViewScene.Built scene)
    {
        new GameObject("UiSounds").AddComponent<UiSounds>();
        var go = new GameObject("CustomizeRoomGui");
        go.SetActive(false);
        var view = go.AddComponent<GuiManagementView>();
        view.guiController = go.AddComponent<TetraUi.GuiController>();
        view.icons = go.AddComponent<GuiIconsLookupTable>();
        view.leftTabUnselected = Button(go, "LeftTab");
        view.rightTabUnselected = Button(go, "RightTab");
        view.leftTabSelected = ShipViewScene.Child(go, "LeftTabSelected");
        view.rightTabSelected = ShipViewScene.Child(go, "RightTabSelected");
        view.heading = ShipViewScene.Child(go, "Heading").AddComponent<TextMeshProUGUI>();
        view.noItemsText = ShipViewScene.Child(go, "NoItems").AddComponent<TextMeshProUGUI>();
        view.backgroundScaler = ShipViewScene.Child(go, "Background").AddComponent<RectTransform>();
        var items = ShipViewScene.Child(go, "Items");
        items.transform.localPosition = new Vector3(0, 3, 0);
        var item = ShipViewScene.Child(items, "ItemButton0");
        item.layer = LayerMask.NameToLayer("SelectableObject");
        item.AddComponent<BoxCollider>();
        var icon = ShipViewScene.Child(item, "Item").AddComponent<Image>();
        ShipViewScene.Child(ShipViewScene.Child(item, "Count"), "Text").AddComponent<TextMeshProUGUI>();
        ShipViewScene.Child(item, "Selected");
        view.itemButton0 = item.AddComponent<GuiButton>();
        view.itemButton0.buttonBackground = icon;
        // As Ship.Create leaves its copy: awake, then hidden until a cog opens it.
        go.SetActive(true);
        go.SetActive(false);
        scene.ship.customizationGuiComponent = view;
        return view;
    }

    static void Click()
    {
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);
    }

    [Fact]
    public void ExploreManagement()
    {
        var scene = Build(new ShipViewScene.Setup { mode = ShipViewMode.Mode.Management });
        var picker = EquipPicker(scene);
        GameData.session.ChangeInventoryAmount(Inventory.CannonType.Fire_E_Fire, 2);
        GameData.session.ChangeInventoryAmount(Inventory.VoodooType.SpawnSeaMonster, 1);
        Player.Step(2);
        var cog = scene.ship.GetCogButton(0);
        cog.layer = LayerMask.NameToLayer("SelectableObject");
        cog.AddComponent<BoxCollider>();
        output.WriteLine("cog active " + cog.activeInHierarchy + " pos " + cog.transform.position);
        PointAt(cog);
        Click();
        output.WriteLine("picker shown " + picker.gameObject.activeSelf + " heading " + picker.heading.text + " cannon tab " + picker.IsOnCannonTab());
        var buttons = picker.GetComponentsInChildren<GuiButton>(true).Where(b => b.name.StartsWith("ItemButton")).ToList();
        foreach (var b in buttons.Where(b => b.gameObject.activeSelf)) output.WriteLine(" item " + b.name + " pos " + b.transform.position + " enabled " + b.GetButtonIsEnabled());
        var target = buttons.First(b => b.gameObject.activeSelf && b.GetButtonIsEnabled());
        PointAt(target.gameObject);
        Click();
        Player.Step(2);
        output.WriteLine("room0 " + scene.ship.rooms[0].settings.type + " " + scene.ship.rooms[0].settings.cannonType + " inv fire " + GameData.session.GetInventoryAmount(Inventory.CannonType.Fire_E_Fire) + " inv reg " + GameData.session.GetInventoryAmount(Inventory.CannonType.Regular_E_Regular) + " custom " + GameData.session.PlayerShipLayoutCustomization.Count + " cannons " + scene.ship.GetStationsOfType(StationType.Cannon).Count);
        foreach (var e in scene.errors) output.WriteLine("ERR " + e);
    }

    [Fact]
    public void ExploreSeaMonster()
    {
        var scene = Build();
        scene.prefabs.voodooPrefabs = new[] { VoodooPrefab(scene, Inventory.VoodooType.SpawnSeaMonster) };
        scene.prefabs.seaMonster = KrakenPrefab(scene);
        scene.ship.ChangeRoom(0, RoomType.Voodoo, null, Inventory.VoodooType.SpawnSeaMonster);
        Player.Step(2);
        var voodoo = scene.ship.GetStationsOfType(StationType.VoodooStation).Cast<VoodooStation>().Last().GetVisualVoodoo();
        int charges = GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge);
        output.WriteLine("charges " + charges + " layer " + voodoo.gameObject.layer);
        PointAt(voodoo.gameObject);
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        for (int i = 0; i < 5; i++) {
            Player.Step(20);
            output.WriteLine(i + " active " + voodoo.spell.IsSpellActive() + " charges " + GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge));
        }
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        float hp = scene.enemy.GetHealth();
        for (int i = 0; i < 40; i++) {
            Player.Step(60);
            var monster = Object.FindObjectOfType<SeaMonster>();
            output.WriteLine(i + " active " + voodoo.spell.IsSpellActive() + " monster " + (monster == null ? "none" : monster.gameObject.activeSelf + " " + typeof(SeaMonster).GetField("myState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(monster) + " " + monster.transform.localPosition) + " enemy hp " + scene.enemy.GetHealth());
        }
        foreach (var e in scene.errors) output.WriteLine("ERR " + e);
    }

    [Fact]
    public void ExploreLoss()
    {
        var scene = Build();
        CommonScene();
        var cap = scene.crew.GetAllCrew().First(m => m.isCaptain);
        cap.ApplyDamage(5);
        Player.Step(200);
        output.WriteLine("gameover " + ShipViewMode.IsInGameOver() + " reason " + GameData.session.GameOverReason + " marooned " + EvbeDex.Find.ChildByName(scene.logic.gameObject, "GUI/GuiMarooned").activeSelf + " outcome " + GameData.session.EncounterQueue.Peek().battleOutcome);
        Player.Step(400);
        output.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        foreach (var e in scene.errors) output.WriteLine("ERR " + e);
    }
}
