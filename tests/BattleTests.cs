using System.Linq;
using shipview;
using TButt;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    [Fact]
    public void BattleSetUpBuildsShipCrewAndEnemy()
    {
        bool early = false, late = false;
        SceneBuilder.AddCallbackOnSceneReady(() => early = true);
        var scene = ShipViewScene.Build();

        Assert.True(SceneBuilder.SceneIsReady);
        Assert.True(early);
        SceneBuilder.AddCallbackOnSceneReady(() => late = true);
        Assert.True(late);
        // Six rooms of the default layout; the cells outside the ship are no rooms.
        Assert.Equal(6, scene.ship.rooms.Length);
        Assert.Equal(2, scene.ship.GetStationsOfType(StationType.Cannon).Count);
        Assert.Single(scene.ship.GetStationsOfType(StationType.ShipsWheel));
        var crew = scene.crew.GetAllCrew();
        Assert.Equal(new[] { "Cap", "Pow" }, crew.Select(m => m.memberName));
        Assert.True(crew[0].isCaptain);
        Assert.Equal(1, scene.ship.GetRoomContainingNode(crew[0].navigationAgent.toNode));
        Assert.Equal(scene.enemyAI.maxHealth, scene.enemy.GetHealth());
        Assert.True(scene.enemyAI.maxHealth > 0);
        Assert.NotNull(EvbeDex.Find.ChildTransformByName(scene.root, "EnemyShip/LoadedShipBobAnimationHolder/LoadedShip/Cannons"));
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void CrewOrderWalksMemberDownTheLadderToWorkInTheCabin()
    {
        var scene = ShipViewScene.Build();
        var pow = scene.crew.GetAllCrew().First(m => m.memberName == "Pow");

        // The order ShipInteraction.SelectRoom gives for a click on the cabin below.
        scene.crew.Assign(pow, 4);
        Player.Step(600);
        Assert.Equal(4, scene.ship.GetRoomContainingNode(pow.navigationAgent.toNode));
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void PlayerVolleyTakesAmmoFromTheHoldAndFires()
    {
        var scene = ShipViewScene.Build();
        // The enemy is incapacitated (the voodoo spell's state): it holds its fire, and the captain
        // at the wheel wins the manoeuvre rolls, so it sails into the aligned lane that the aim
        // reaches; the side lanes are out of reach by design.
        scene.enemy.isSleeping = true;
        var cannons = scene.ship.GetStationsOfType(StationType.Cannon).Cast<CannonStation>().Select(c => c.GetVisualCannon()).ToList();
        var enemy = EvbeDex.Find.ChildTransformByName(scene.root, "EnemyShip");
        int ammo = GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo);
        for (int i = 0; i < 60 && !(Mathf.Abs(enemy.localPosition.x) < 0.5f && cannons.Any(c => c.IsReadyToShoot())); i++) {
            Player.Step(30);
        }
        // Only the manned cannon loads; its ball is borrowed from the hold until it is fired.
        Assert.Single(cannons, c => c.IsReadyToShoot());
        Assert.Equal(ammo - 1, CommonCargoTracker.Instance.GetNumOfAvailableCargoOfType(Inventory.CargoType.Ammo));
        Assert.Equal(ammo, GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo));

        // A click with the controller held level is no aim: nothing fires.
        float hp = scene.enemy.GetHealth();
        Click();
        Assert.Single(cannons, c => c.IsReadyToShoot());

        // Tilt the controller so the aim ring lands on the enemy (40 to 80 degrees span the
        // distance range), and click.
        float t = Mathf.InverseLerp(scene.settings.enemyShipDistanceMin, scene.settings.enemyShipDistanceMax, enemy.localPosition.z + 0.1f);
        TBDaydreamController.SetRotation(Quaternion.Euler(40 + 40 * t, 0, 0));
        Player.Step(1);
        Click();
        Player.Step(180);
        Assert.DoesNotContain(cannons, c => c.IsReadyToShoot());
        Assert.True(scene.enemy.GetHealth() < hp);
        Assert.Equal(ammo - 1, GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo));
        var hitText = Object.FindObjectOfType<HitDamageGUI>().hitGuiHolder.GetChild(0).gameObject;
        Assert.Equal("Devastating!", EvbeDex.Find.ComponentOnChild<TMPro.TextMeshProUGUI>(this, hitText, "Text").text);
        Assert.Empty(scene.errors);
    }

    static void Click()
    {
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(2);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);
    }

    [Fact]
    public void EnemyCannonsHitRoomsAndIntrudersBoard()
    {
        var scene = ShipViewScene.Build();
        Player.Step(60 * 40);
        Assert.True(ShipViewGameLogic.PlayerHealth < 1f);

        scene.crew.SpawnIntruder(2, 2, 0, false);
        Assert.Equal(2, scene.crew.GetNumberOfIntrudersOnBoard());
        Assert.Empty(scene.errors);
    }

}
