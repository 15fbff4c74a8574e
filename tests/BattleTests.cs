using System.Linq;
using shipview;
using TButt;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BattleTests : GameTest
{
    private readonly ITestOutputHelper output;

    public BattleTests(ITestOutputHelper output)
    {
        this.output = output;
    }

    [Fact]
    public void Probe13()
    {
        var scene = ShipViewScene.Build();
        var cannons = scene.ship.GetStationsOfType(StationType.Cannon).Cast<CannonStation>().Select(c => c.GetVisualCannon()).ToList();
        int ammo0 = GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo);
        for (int i = 0; i < 20 && !cannons.Any(c => c.IsReadyToShoot()); i++) Player.Step(60);
        output.WriteLine("t " + Time.time + " ready " + string.Join(",", cannons.Select(c => c.IsReadyToShoot())) + " ammo " + ammo0 + "->" + GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo));
        TBDaydreamController.SetRotation(Quaternion.Euler(60, 0, 0));
        Player.Step(1);
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        float hp0 = scene.enemy.GetHealth();
        for (int i = 0; i < 10; i++) { Player.Step(30); output.WriteLine("t " + Time.time + " enemy " + scene.enemy.GetHealth() + " player " + ShipViewGameLogic.PlayerHealth + " intr " + scene.crew.GetNumberOfIntrudersOnBoard()); }
        for (int i = 0; i < 20; i++) { Player.Step(300); output.WriteLine("t " + Time.time + " enemy " + scene.enemy.GetHealth() + " player " + ShipViewGameLogic.PlayerHealth + " intr " + scene.crew.GetNumberOfIntrudersOnBoard()); }
        foreach (string e in scene.errors.Distinct()) output.WriteLine(e);
    }
}
