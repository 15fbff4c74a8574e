/*
 * Exercises pointer hovering and clicking, ship-view tooltips, the controller inventory tooltip
 * and several animated GUI pieces by building small scenes from plain GameObjects and stepping
 * them with Player. BuildPointer must run before any target is made, because it creates the camera
 * rig and the raycaster host that picks targets. Target wires every InteractiveObject callback to
 * append "name event" to one shared list, so a test checks the exact order of hover, state, click
 * and selection events against a single expected sequence. The tooltip tests call BuildTooltips,
 * which registers an inactive tooltip template through ShipViewPrefabs before creating the
 * TooltipManager. Shown then counts the tooltips whose objects are active.
 */
using System.Collections.Generic;
using shipview;
using TButt;
using TMPro;
using UnityEngine;
using Xunit;

public class PointerTests : GameTest
{
    /// <summary>
    /// The camera and rig the second ray starts from (at the origin, looking along z), and the
    /// scene's ObjectInteraction host on the pointer raycaster.
    /// </summary>
    static void BuildPointer()
    {
        var camera = new GameObject("Main Camera");
        // Camera.main returns the enabled camera tagged MainCamera, so this tag is what makes the
        // object the main camera that the rig and tooltips look up.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        new GameObject("CameraHolder").AddComponent<TBCameraRig>();
        var host = new GameObject("Interaction").AddComponent<TempObjectInteraction>();
        host.raycaster = new GameObject("GvrControllerPointer").AddComponent<GvrPointerPhysicsRaycaster>();
        // One step after creation lets the new components start before any test points or clicks.
        Player.Step(1);
    }

    /// <summary>An object on the selectable layer with a unit box collider, recording what it is told.</summary>
    static InteractiveObject Target(string name, Vector3 position, InteractiveObject.SelectionMode mode, List<string> heard)
    {
        var go = new GameObject(name);
        // NameToLayer returns -1 when no layer has this name, so this setup depends on the project
        // defining the SelectableObject layer.
        go.layer = LayerMask.NameToLayer("SelectableObject");
        go.transform.position = position;
        // With no mesh on the object, the BoxCollider keeps its default unit size centred on the
        // position, so a target at (0, 0, 2) spans x and y from -0.5 to 0.5 and z from 1.5 to 2.5.
        go.AddComponent<BoxCollider>();
        var io = go.AddComponent<InteractiveObject>();
        io.selectionMode = mode;
        // Each callback puts the target's name in front, so the events of several targets land in
        // one list in call order; the selection state is appended through its ToString, giving
        // entries such as "Crate Highlighted".
        io.setSelectionState = s => heard.Add(name + " " + s);
        io.onSelect = () => heard.Add(name + " select");
        io.onDeselect = () => heard.Add(name + " deselect");
        io.onClicked = () => heard.Add(name + " click");
        io.setHoverState = h => heard.Add(name + (h ? " hover" : " unhover"));
        return io;
    }

    [Fact]
    public void PointerHighlightsHoversAndClickSelectsUntilClickedOutside()
    {
        var heard = new List<string>();
        BuildPointer();
        InteractiveObject crate = Target("Crate", new Vector3(0, 0, 2), InteractiveObject.SelectionMode.SelectWhenClicked, heard);

        PointAt(crate.gameObject);
        // For a SelectWhenClicked target the click is expected to come first, followed by the
        // Selected state and then onSelect.
        Click();
        // Moving away ends the hover but keeps the selection; a click on nothing clears it.
        PointAt(null);
        Click();

        Assert.Equal(new[] {
            "Crate hover", "Crate Highlighted",
            "Crate click", "Crate Selected", "Crate select",
            "Crate unhover",
            "Crate Unselected", "Crate deselect",
        }, heard);
    }

    [Fact]
    public void MostCentredObjectWinsHoldSelectsWhilePressedAndIgnoredObjectsBlockClicks()
    {
        var heard = new List<string>();
        BuildPointer();
        // The ray to the far wheel also passes through the nearer, off-centre barrel.
        Target("Barrel", new Vector3(0.3f, 0, 2), InteractiveObject.SelectionMode.SelectWhenClicked, heard);
        InteractiveObject wheel = Target("Wheel", new Vector3(0, 0, 4), InteractiveObject.SelectionMode.SelectWhenButtonHeld, heard);
        var panel = new GameObject("Panel");
        // The panel has no collider and is not on the selectable layer; it carries only
        // InteractionIgnore.
        panel.AddComponent<InteractionIgnore>();

        PointAt(wheel.gameObject);
        // SelectWhenButtonHeld selects while the button is down: one step after the press gives
        // Selected and select, with no click event yet.
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        Assert.Equal(new[] { "Wheel hover", "Wheel Highlighted", "Wheel Selected", "Wheel select" }, heard);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);
        // GetRange(4, 3) skips the four events already checked, so only what the release added is
        // compared, and deselection comes before the click.
        Assert.Equal(new[] { "Wheel Unselected", "Wheel deselect", "Wheel click" }, heard.GetRange(4, 3));

        // On a panel under InteractionIgnore the hover ends and clicks go nowhere.
        heard.Clear();
        PointAt(panel);
        Click();
        // Only the unhover and an Unselected state are expected here; onDeselect does not run a
        // second time, and nothing reports a click.
        Assert.Equal(new[] { "Wheel unhover", "Wheel Unselected" }, heard);
    }

    /// <summary>The ship view's tooltip pool: ShipViewPrefabs' tooltip placeholder with its canvas, background and text.</summary>
    static TooltipManager BuildTooltips()
    {
        var holder = new GameObject("Prefabs");
        // Components added under an inactive holder get no Awake or Start, so the Tooltip
        // placeholder acts only as a template, and because it is not active in the hierarchy Shown
        // never counts it.
        holder.SetActive(false);
        var tooltip = Child(holder, "Tooltip");
        tooltip.transform.localScale = Vector3.one * 0.001f;
        tooltip.AddComponent<CanvasGroup>();
        GameObject background = Child(tooltip, "Image");
        background.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 20);
        Child(background, "Text").AddComponent<TextMeshProUGUI>();
        tooltip.AddComponent<Tooltip>();
        var prefabs = Child(holder, "ShipViewPrefabs").AddComponent<ShipViewPrefabs>();
        prefabs.tooltip = tooltip;
        // The singleton is registered before the TooltipManager exists, so the manager can find
        // the tooltip template once it starts.
        prefabs.MakeSingleton();
        return new GameObject("Tooltips").AddComponent<TooltipManager>();
    }

    static List<Tooltip> Shown()
    {
        // Filters on activeInHierarchy, so a copy counts only while it and every parent are
        // active, and the inactive template is left out.
        return new List<Tooltip>(GameObject.FindObjectsOfType<Tooltip>()).FindAll(t => t.gameObject.activeInHierarchy);
    }

    [Fact]
    public void HoveringACrewMemberShowsItsTooltipThatFollowsAndHides()
    {
        var heard = new List<string>();
        BuildPointer();
        BuildTooltips();
        InteractiveObject runner = Target("Runner", new Vector3(0, 0, 2), InteractiveObject.SelectionMode.SelectWhenClicked, heard);
        runner.gameObject.AddComponent<DisplayStaticTooltip>().stringID = "ShipView/Tooltip/runner";
        // One step lets the DisplayStaticTooltip start before the pointer reaches the runner.
        Player.Step(1);

        PointAt(runner.gameObject);
        // Sixty steps are enough for the tooltip to appear and fade fully in, as the alpha of 1
        // checked below shows.
        Player.Step(60);
        List<Tooltip> shown = Shown();
        Assert.Single(shown);
        Assert.Equal("Runner: the fastest on deck.", shown[0].GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal(1f, shown[0].GetComponent<CanvasGroup>().alpha);
        // Still under the pointer's ray after a small move.
        runner.transform.position = new Vector3(0, 0.3f, 2);
        Player.Step(1);
        // Pulled onto the tooltip plane in front of the eye, left edge on the target.
        Assert.Equal(0.58f, shown[0].transform.position.z, 4);
        // The expected height is 0.3 * 0.29 - 0.005 = 0.082 (to four decimals), so the tooltip
        // follows the target's new height and does not stay where it first appeared.
        Assert.Equal(0.3f * 0.29f - 0.005f, shown[0].transform.position.y, 4);

        PointAt(null);
        // Within 15 steps of the pointer leaving, the tooltip has to be hidden, which means its
        // object is no longer active.
        Player.Step(15);
        Assert.Empty(Shown());
    }

    [Fact]
    public void TooltipPoolShowsAtMostThreeAndDropsOnesWhoseObjectIsGone()
    {
        BuildPointer();
        TooltipManager manager = BuildTooltips();
        var targets = new List<Transform>();
        for (int i = 0; i < 4; i++) {
            targets.Add(new GameObject("Target" + i).transform);
            // All four requests use the same string; the fourth target asks while three tooltips
            // are already pending.
            manager.ShowTooltipFor(targets[i], "ShipView/Tooltip/Room/Medbay", 0);
        }
        Player.Step(20);
        // Four requests but three shown: the pool holds at most three at once, so targets[3] is
        // left out.
        Assert.Equal(3, Shown().Count);

        // Unity destroys the object at the end of the frame, so the manager can only see that
        // targets[0] is gone during the steps that follow.
        Object.Destroy(targets[0].gameObject);
        manager.HideTooltipFor(targets[1]);
        // Asking again for a shown object keeps its one tooltip.
        manager.ShowTooltipFor(targets[2], "ShipView/Tooltip/Room/Medbay", 0);
        Player.Step(20);
        // Of the three shown, targets[0]'s is dropped because its object is gone, targets[1]'s is
        // hidden, and the repeated request for targets[2] reuses its tooltip instead of adding
        // one, which leaves one.
        Assert.Single(Shown());
        // targets[3] was turned away while the pool was full; asked for again now that slots are
        // free, it shows beside targets[2]'s, with the CargoFood text.
        manager.ShowTooltipFor(targets[3], "ShipView/Tooltip/Room/CargoFood", 0);
        Player.Step(20);
        Assert.Equal(2, Shown().Count);
        Assert.Contains(Shown(), t => t.GetComponentInChildren<TextMeshProUGUI>().text == "Food hold: keeps the crew fed.");
    }

    [Fact]
    public void ControllerInventoryTooltipFollowsTheSessionAndSwitchesSides()
    {
        // Gold is set to 0 first, so the "0" checked below does not depend on what earlier tests
        // left in the shared session.
        GameData.session.SetInventoryAmount(Inventory.CargoType.Gold, 0);
        var pointer = new GameObject("GvrControllerPointer");
        pointer.AddComponent<GvrTrackedController>().ArmModel = pointer.AddComponent<CommonSceneSetup.FakeArmModel>();
        // The holder goes on the pointer; after one step the tooltip is expected to have been
        // reparented under the pointer's transform.
        pointer.AddComponent<ControllerTooltipHolder>();
        var tooltipGo = new GameObject("InventoryTooltip");
        tooltipGo.AddComponent<CanvasGroup>();
        RectTransform panel = Child(tooltipGo, "Panel").AddComponent<RectTransform>();
        var tooltip = tooltipGo.AddComponent<ControllerInventoryTooltip>();
        TextMeshProUGUI gold = tooltip.textfieldGold = Child(panel.gameObject, "Gold").AddComponent<TextMeshProUGUI>();
        tooltip.textfieldHealth = Child(panel.gameObject, "Health").AddComponent<TextMeshProUGUI>();
        tooltip.textfieldFood = Child(panel.gameObject, "Food").AddComponent<TextMeshProUGUI>();
        tooltip.textfieldAmmo = Child(panel.gameObject, "Ammo").AddComponent<TextMeshProUGUI>();
        tooltip.textfieldCrew = Child(panel.gameObject, "Crew").AddComponent<TextMeshProUGUI>();
        tooltip.textfieldSpellCharge = Child(panel.gameObject, "SpellCharge").AddComponent<TextMeshProUGUI>();
        Player.Step(1);
        Assert.Equal("0", gold.text);
        Assert.Same(pointer.transform, tooltipGo.transform.parent);

        GameData.session.ChangeInventoryAmount(Inventory.CargoType.Gold, 25);
        // No step comes between the change and the check, so the text is updated during the
        // ChangeInventoryAmount call itself and not in a later frame.
        Assert.Equal("25", gold.text);

        Input.Press(KeyCode.H);
        Input.Release(KeyCode.H);
        // After the H key press and release and one step, the panel is expected at pivot (0, 0)
        // and local position (10, 1, 0).
        Player.Step(1);
        Assert.Equal(new Vector2(0, 0), panel.pivot);
        Assert.Equal(new Vector3(10, 1, 0), panel.localPosition);

        // Once destroyed it no longer listens.
        Object.Destroy(tooltipGo);
        // Destroy takes effect at the end of the frame, so the step is needed before the gold
        // change that must no longer reach the text.
        Player.Step(1);
        GameData.session.ChangeInventoryAmount(Inventory.CargoType.Gold, 5);
        // The text stays at 25 although the session gold changed by 5 more, which shows that the
        // destroyed tooltip no longer listens to the session.
        Assert.Equal("25", gold.text);
    }

    [Fact]
    public void CargoGuiSwapsItsTextMidwayThroughTheSquash()
    {
        GameData.session.SetInventoryAmount(Inventory.CargoType.Food, 0);
        var go = new GameObject("FoodCounter");
        var change = go.AddComponent<GuiChangeText>();
        change.text = go.GetComponent<TextMeshProUGUI>();
        change.text.text = "";
        var cargo = go.AddComponent<CargoGui>();
        cargo.cargoType = Inventory.CargoType.Food;
        cargo.changeCargoAmount = change;
        // The change of 12 food starts the counter's squash animation, and the new text waits for
        // it.
        GameData.session.ChangeInventoryAmount(Inventory.CargoType.Food, 12);

        Player.Step(2);
        Assert.Equal("", change.text.text);
        // Two steps in, the squash is under way (scale y below 1) but the old empty text is still
        // shown.
        Assert.True(go.transform.localScale.y < 1f);
        Player.Step(10);
        Assert.Equal("12", change.text.text);
        // Ten steps later the text reads "12" and the scale is back to 1 within three decimals.
        Assert.Equal(1f, go.transform.localScale.y, 3);
    }

    [Fact]
    public void HitDamageTextPicksItsMessageByShareOfMaximumDamage()
    {
        // Resetting persistent data marks the tutorial as not played, and in that state
        // DisplayDamage adds nothing.
        GameData.session.ResetPersistentData();
        var prefab = new GameObject("HitText");
        Child(prefab, "Text").AddComponent<TextMeshProUGUI>();
        Child(prefab, "Shadow").AddComponent<TextMeshProUGUI>();
        var gui = new GameObject("HitDamageGUI").AddComponent<HitDamageGUI>();
        gui.theGuiPrefab = prefab;
        gui.hitGuiHolder = new GameObject("Holder").transform;
        gui.ColorLevel0 = ScriptableObject.CreateInstance<TMP_ColorGradient>();
        gui.ColorLevel2 = ScriptableObject.CreateInstance<TMP_ColorGradient>();
        // Only levels 0, 2 and 4 get gradients; the colour checks below compare against these
        // three instances.
        gui.ColorLevel4 = ScriptableObject.CreateInstance<TMP_ColorGradient>();

        // Before the tutorial is played nothing shows.
        gui.DisplayDamage(10, 0.9f);
        Assert.Equal(0, gui.hitGuiHolder.childCount);

        GameData.session.OnFinishedTutorial();
        // Each tuple holds damage, share of maximum damage and the expected message; the loop
        // ignores the message, and the checks read it back by index.
        var cases = new[] { (10f, 0.9f, "Devastating!"), (10f, 0.7f, "Great hit!"), (10f, 0.4f, "Good hit!"), (1f, 0.05f, "Hit!"), (0f, 0f, "Miss!") };
        foreach (var (damage, percent, _) in cases) {
            gui.DisplayDamage(damage, percent);
        }
        Assert.Equal(cases.Length, gui.hitGuiHolder.childCount);
        for (int i = 0; i < cases.Length; i++) {
            // Hits are added in call order, so child i belongs to cases[i].
            Transform hit = gui.hitGuiHolder.GetChild(i);
            TextMeshProUGUI text = hit.GetChild(0).GetComponent<TextMeshProUGUI>();
            Assert.Equal(cases[i].Item3, text.text);
            // The second child, the shadow, has to carry the same message as the main text.
            Assert.Equal(text.text, hit.GetChild(1).GetComponent<TextMeshProUGUI>().text);
            // Each later hit stacks a little nearer.
            Assert.Equal(65f, hit.localPosition.y);
            // The depth steps back by 0.1 for each hit: 0 for the first and -0.4 for the fifth.
            Assert.Equal(-0.1f * i, hit.localPosition.z, 4);
        }
        // The 0.9 share uses level 4, the 0.4 share uses level 2, and the miss with 0 damage uses
        // level 0.
        Assert.Same(gui.ColorLevel4, gui.hitGuiHolder.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().colorGradientPreset);
        Assert.Same(gui.ColorLevel2, gui.hitGuiHolder.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().colorGradientPreset);
        Assert.Same(gui.ColorLevel0, gui.hitGuiHolder.GetChild(4).GetChild(0).GetComponent<TextMeshProUGUI>().colorGradientPreset);
    }

    [Fact]
    public void GuiControllerRunsItsEnabledEffectsOnShow()
    {
        BuildPointer();
        var popup = new GameObject("Popup");
        // The popup sits 4 units ahead of the camera that BuildPointer places at the origin.
        popup.transform.position = new Vector3(0, 0, 4);
        var controller = popup.AddComponent<TetraUi.GuiController>();
        var scale = popup.AddComponent<GuiComponentScaleIn>();
        scale.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        var slide = popup.AddComponent<GuiComponentSlideIn>();
        slide.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        slide.p0 = new Vector3(0, -1, 0);
        slide.p1 = Vector3.zero;
        // With the slide disabled, the first Show only scales the popup in and leaves its position
        // alone.
        slide.enabled = false;
        popup.AddComponent<GuiComponentLookAtCameraOnShow>();

        controller.Show();
        // Show sets the scale to zero at once, before any step.
        Assert.Equal(Vector3.zero, popup.transform.localScale);
        Player.Step(8);
        float midway = popup.transform.localScale.x;
        Player.Step(10);
        // With linear curves, the scale sampled after 8 steps lies between 0.1 and 0.9, and after
        // 18 steps it reaches 1.
        Assert.InRange(midway, 0.1f, 0.9f);
        Assert.Equal(1f, popup.transform.localScale.x, 3);
        // Faces away from the player, so its front reads toward them; the disabled slide did not move it.
        Assert.Equal(new Vector3(0, 0, 4), popup.transform.position);
        // The popup's forward axis points along +z, which is away from the camera at the origin.
        Assert.Equal(1f, (popup.transform.rotation * Vector3.forward).z, 3);

        slide.enabled = true;
        controller.Show();
        // With the slide enabled, Show moves the popup at once to its position plus p0: (0, 0, 4)
        // + (0, -1, 0) = (0, -1, 4).
        Assert.Equal(new Vector3(0, -1, 4), popup.transform.position);
        Player.Step(16);
        // After 16 steps the slide has brought y back to p1's offset of 0.
        Assert.Equal(0f, popup.transform.position.y, 3);
        // Hide is called only at the end, and nothing after it is checked.
        controller.Hide();
    }
}
