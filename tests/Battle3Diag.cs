using System.Linq;
using System.IO;
using shipview;
using TButt;
using UnityEngine;
using Xunit;

public class Battle3Diag : GameTest
{
    [Fact]
    public void Diag()
    {
        var w = new StringWriter();
        var scene = ShipViewScene.Build();
        var cannons = scene.ship.GetStationsOfType(StationType.Cannon).Cast<CannonStation>().Select(c => c.GetVisualCannon()).ToList();
        for (int i = 0; i < 20 && !cannons.Any(c => c.IsReadyToShoot()); i++) Player.Step(60);
        scene.enemy.isSleeping = true;
        var enemyT = EvbeDex.Find.ChildTransformByName(scene.root, "EnemyShip");
        var ring = EvbeDex.Find.ChildTransformByName(scene.root, "CannonAim");
        w.WriteLine("enemy " + enemyT.localPosition + " ring " + ring.position);
        for (int i = 0; i < 40; i++) { Player.Step(30); w.WriteLine(Time.time + " enemy " + enemyT.localPosition.x + "," + enemyT.localPosition.z + " ready " + string.Join(",", cannons.Select(c => c.IsReadyToShoot() + "/" + c.IsManned())) + " pow " + scene.crew.GetAllCrew()[1].health + "/" + scene.crew.GetAllCrew()[1].IsPassedOut + "/" + scene.ship.GetRoomContainingNode(scene.crew.GetAllCrew()[1].navigationAgent.toNode) + " php " + ShipViewGameLogic.PlayerHealth + " hold " + CommonCargoTracker.Instance.GetNumOfAvailableCargoOfType(Inventory.CargoType.Ammo)); }
        float z = enemyT.localPosition.z;
        float t = Mathf.InverseLerp(scene.settings.enemyShipDistanceMin, scene.settings.enemyShipDistanceMax, z);
        TBDaydreamController.SetRotation(Quaternion.Euler(40 + 40 * t, 0, 0));
        Player.Step(1);
        w.WriteLine("enemy " + enemyT.localPosition + " ring " + ring.position + " angle " + RotationHell.GetAngleAroundX(TBDaydreamController.GetRotation()));
        var ai = CannonShooting.GetCannonAimInfo(enemyT, ring);
        w.WriteLine("aim hit " + ai.isHit + " pct " + ai.hitPercent);
        var si = CannonShooting.GetShootInfoForCannon(ai, cannons[0].GetCannonballSpawnPoint(), 1, enemyT, ring, scene.root.transform, 1, false);
        w.WriteLine("shoot hit " + si.isHit + " missed " + si.raycastMissed + " from " + si.from);
        File.WriteAllText("/tmp/battle3-diag.txt", w.ToString());
    }
}
