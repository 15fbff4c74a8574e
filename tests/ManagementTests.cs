/*
 * Checks management mode. Most tests build the ship in management mode through
 * BattleEndTests.Build and swap in an equip picker built by hand. They open it by pointing at a
 * room's cog and clicking, pick items the same way, then assert on room settings, stations,
 * inventory and the session's saved layout. The last test starts from a quiet battle, wins it and
 * follows the cabin button into the CaptainsCabin scene. EquipPicker has to run before the first
 * click, since it replaces the ship's customizationGuiComponent.
 */
using System.Collections.Generic;
using System.Linq;
using shipview;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Management mode: the rooms' cogs, the equip picker and the way back to the captain's cabin.
/// </summary>
public class ManagementTests : GameTest
{
    /// <summary>The equip picker as the scene's prefab holds it, in place of the blank one.</summary>
    static GuiManagementView EquipPicker(ShipViewScene.Built scene)
    {
        // A UiSounds object is put in the scene before the picker is created.
        new GameObject("UiSounds").AddComponent<UiSounds>();
        var go = new GameObject("CustomizeRoomGui");
        go.SetActive(false);
        var view = go.AddComponent<GuiManagementView>();
        view.guiController = go.AddComponent<TetraUi.GuiController>();
        view.icons = go.AddComponent<GuiIconsLookupTable>();
        view.leftTabUnselected = Button(go, "LeftTab");
        view.rightTabUnselected = Button(go, "RightTab");
        view.leftTabSelected = Child(go, "LeftTabSelected");
        view.rightTabSelected = Child(go, "RightTabSelected");
        view.heading = Child(go, "Heading").AddComponent<TextMeshProUGUI>();
        view.noItemsText = Child(go, "NoItems").AddComponent<TextMeshProUGUI>();
        view.backgroundScaler = Child(go, "Background").AddComponent<RectTransform>();
        // The unselected tabs sit 6 up at x -3 and 3, and the item row sits 3 up between them, so
        // the pointer can reach each one apart.
        view.leftTabUnselected.transform.localPosition = new Vector3(-3, 6, 0);
        view.rightTabUnselected.transform.localPosition = new Vector3(3, 6, 0);
        var items = Child(go, "Items");
        items.transform.localPosition = new Vector3(0, 3, 0);
        // Only ItemButton0 is made here. The cannon test finds two item buttons, so the picker
        // makes any further ones itself.
        var item = Child(items, "ItemButton0");
        // The SelectableObject layer and a collider let the pointer hit the item.
        item.layer = LayerMask.NameToLayer("SelectableObject");
        item.AddComponent<BoxCollider>();
        var icon = Child(item, "Item").AddComponent<Image>();
        Child(Child(item, "Count"), "Text").AddComponent<TextMeshProUGUI>();
        Child(item, "Selected");
        view.itemButton0 = item.AddComponent<GuiButton>();
        view.itemButton0.buttonBackground = icon;
        // As Ship.Create leaves its copy: awake, then hidden until a cog opens it.
        go.SetActive(true);
        go.SetActive(false);
        // From here on, a cog click opens this view in place of the ship's own.
        scene.ship.customizationGuiComponent = view;
        return view;
    }

    static GuiButton[] ShownItems(GuiManagementView picker)
    {
        // Keeps only buttons whose names start with ItemButton, which leaves the tabs out, and
        // orders them left to right by x.
        return picker.GetComponentsInChildren<GuiButton>().Where(b => b.name.StartsWith("ItemButton")).OrderBy(b => b.transform.localPosition.x).ToArray();
    }

    /// <summary>The room's cog, with the collider the pointer finds it by.</summary>
    static GameObject Cog(ShipViewScene.Built scene, int index)
    {
        var cog = scene.ship.GetCogButton(index);
        // The layer is set on every call, but the collider is added only once, so calling Cog
        // twice on a room does not stack colliders.
        cog.layer = LayerMask.NameToLayer("SelectableObject");
        if (cog.GetComponent<BoxCollider>() == null) {
            cog.AddComponent<BoxCollider>();
        }
        return cog;
    }

    [Fact]
    public void CogOpensTheEquipPickerAndTheChosenCannonReplacesTheOld()
    {
        var scene = BattleEndTests.Build(new ShipViewScene.Setup { mode = ShipViewMode.Mode.Management });
        var picker = EquipPicker(scene);
        // Two fire cannons go into the hold; fitting one leaves 1.
        GameData.session.ChangeInventoryAmount(Inventory.CannonType.Fire_E_Fire, 2);

        PointAt(Cog(scene, 0));
        Click();

        Assert.True(picker.gameObject.activeSelf);
        Assert.True(picker.IsOnCannonTab());
        Assert.Equal("Cannons", picker.heading.text);
        // The equipped cannon is listed but cannot be chosen again.
        var items = ShownItems(picker);
        Assert.Equal(2, items.Length);
        // Exactly one of the two is disabled, the equipped Regular cannon, and clicking it below
        // changes nothing.
        Assert.Single(items, b => !b.GetButtonIsEnabled());
        PointAt(items.Single(b => !b.GetButtonIsEnabled()).gameObject);
        Click();
        Assert.Equal(Inventory.CannonType.Regular_E_Regular, scene.ship.rooms[0].settings.cannonType);

        PointAt(items.Single(b => b.GetButtonIsEnabled()).gameObject);
        Click();

        Assert.Equal(Inventory.CannonType.Fire_E_Fire, scene.ship.rooms[0].settings.cannonType);
        Assert.Equal(1, GameData.session.GetInventoryAmount(Inventory.CannonType.Fire_E_Fire));
        // The Regular cannon taken out is counted in the hold as 1.
        Assert.Equal(1, GameData.session.GetInventoryAmount(Inventory.CannonType.Regular_E_Regular));
        var location = scene.ship.rooms[0].location;
        // The choice is saved in the session's layout under the room's location.
        Assert.Equal(Inventory.CannonType.Fire_E_Fire, GameData.session.PlayerShipLayoutCustomization[location].cannonType);
        // Room 0 holds two cannon stations after the swap.
        Assert.Equal(2, scene.ship.rooms[0].stations.OfType<CannonStation>().Count());
        // The old cannons are gone from the ship's lists as well as from the room.
        Assert.Empty(scene.ship.GetStationsOfType(StationType.Cannon).Except(scene.ship.rooms.SelectMany(r => r.stations)));
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void VoodooChosenOnItsTabTurnsTheCannonRoomIntoATotemRoom()
    {
        var scene = BattleEndTests.Build(new ShipViewScene.Setup { mode = ShipViewMode.Mode.Management });
        var picker = EquipPicker(scene);
        scene.prefabs.voodooPrefabs = new[] { BattleEndTests.VoodooPrefab(scene, Inventory.VoodooType.SpawnSeaMonster, typeof(SpellSpawnSeaMonster)) };
        GameData.session.ChangeInventoryAmount(Inventory.VoodooType.SpawnSeaMonster, 1);

        PointAt(Cog(scene, 0));
        Click();
        // The left tab switches the picker to voodoo.
        PointAt(picker.leftTabUnselected.gameObject);
        Click();
        Assert.False(picker.IsOnCannonTab());
        Assert.Equal("Voodoo", picker.heading.text);
        PointAt(ShownItems(picker).Single().gameObject);
        Click();

        Assert.Equal(RoomType.Voodoo, scene.ship.rooms[0].settings.type);
        Assert.Single(scene.ship.rooms[0].stations.OfType<VoodooStation>());
        Assert.Empty(scene.ship.rooms[0].stations.OfType<CannonStation>());
        // The totem leaves the hold, 1 to 0, and the room's Regular cannon goes back into it.
        Assert.Equal(0, GameData.session.GetInventoryAmount(Inventory.VoodooType.SpawnSeaMonster));
        Assert.Equal(1, GameData.session.GetInventoryAmount(Inventory.CannonType.Regular_E_Regular));

        // Back to a cannon: the totem, not a cannon, goes back to the hold.
        PointAt(picker.rightTabUnselected.gameObject);
        Click();
        PointAt(ShownItems(picker).Single().gameObject);
        Click();
        // The room is a cannon room again. The Regular cannon is taken out of the hold and the
        // totem returned to it.
        Assert.Equal(RoomType.Cannon, scene.ship.rooms[0].settings.type);
        Assert.Equal(1, GameData.session.GetInventoryAmount(Inventory.VoodooType.SpawnSeaMonster));
        Assert.Equal(0, GameData.session.GetInventoryAmount(Inventory.CannonType.Regular_E_Regular));
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void CabinButtonAppearsAfterTheWinAndLeavesForTheCabin()
    {
        var scene = BattleEndTests.QuietBattle();
        BuildCommonScene(withCamera: false);
        var go = new GameObject("CaptainsCabinButton");
        // The button has a CanvasGroup for its fade and a child Button for the click.
        var group = go.AddComponent<CanvasGroup>();
        var back = Child(go, "BackButton").AddComponent<Button>();
        go.AddComponent<CaptainsCabinButton>();
        // Room 3 is wrecked before the win, so the cabin can be checked for it afterwards.
        scene.ship.CannonballDestroyRoom(3);
        // The button hides itself during the battle.
        Assert.False(go.activeSelf);

        scene.enemy.ApplyDamage(scene.enemy.GetHealth(), false);
        StepUntil(() => ShipViewMode.IsInManagement(), 60 * 9);
        Assert.True(go.activeSelf);
        Player.Step(100);
        // After 100 more frames the button has faded fully in.
        Assert.Equal(1f, group.alpha);

        // The click the pointer's event system sends to the button.
        back.onClick.Invoke();
        StepUntil(() => SceneManager.GetActiveScene().name == "CaptainsCabin", 120);
        Assert.Equal("CaptainsCabin", SceneManager.GetActiveScene().name);
        var broken = new List<int>();
        // This GetBrokenRooms fills a list; room 3 is still listed after the move to the cabin.
        GameData.session.GetBrokenRooms(broken);
        Assert.Equal(new[] { 3 }, broken);
        Assert.Empty(scene.errors);
    }
}
