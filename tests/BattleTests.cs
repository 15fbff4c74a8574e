using System.Collections.Generic;
using System.Linq;
using shipview;
using TButt;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class BattleTests : GameTest
{
    [Fact]
    public void BattleSetUpBuildsShipCrewAndEnemy()
    {
        bool early = false, late = false;
        SceneBuilder.AddCallbackOnSceneReady(() => early = true);
        var scene = Build();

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


    /// <summary>The player's head (the rig centre), in front of the ship looking at it.</summary>
    static void AddRig()
    {
        new GameObject("CameraHolder").AddComponent<TBCameraRig>().transform.position = new Vector3(6, 3, -20);
        Player.Step(1);
    }

    /// <summary>The VR pointer lands on the object's collider (its centre), then a frame.</summary>
    static void PointAt(Component target)
    {
        GvrPointerInputModule.Pointer.CurrentRaycastResult = new RaycastResult { gameObject = target.gameObject, worldPosition = target.GetComponent<Collider>().bounds.center };
        Player.Step(1);
    }

    static RoomNumber RoomCollider(int room)
    {
        return Object.FindObjectsOfType<RoomNumber>().First(r => r.roomNumber == room);
    }

    /// <summary>Point at the member and click, then at the room and click, as the player orders.</summary>
    static void Order(CrewMember member, int room)
    {
        PointAt(member);
        Hold(2);
        PointAt(RoomCollider(room));
        Hold(2);
    }

    [Fact]
    public void CrewOrderByPointerClicksWalksMembersDownTheLadderToTheCabin()
    {
        var scene = Build();
        AddRig();
        var cap = scene.crew.GetAllCrew().First(m => m.isCaptain);
        var pow = scene.crew.GetAllCrew().First(m => m.memberName == "Pow");

        // Rooms answer the pointer only once a member is picked: one is not lit, and a click on
        // it orders nobody.
        PointAt(RoomCollider(4));
        Assert.False(scene.interaction.IsSelectingRoom());
        Hold(2);
        Assert.Equal(new[] { 1, 0 }, new[] { cap.assignedRoom, pow.assignedRoom });
        PointAt(pow);
        Hold(2);
        PointAt(RoomCollider(4));
        Assert.True(scene.interaction.IsSelectingRoom());
        Hold(2);
        Assert.False(scene.interaction.IsSelectingRoom());
        Order(cap, 4);
        Assert.Equal(new[] { 4, 4 }, new[] { cap.assignedRoom, pow.assignedRoom });

        Player.Step(600);
        Assert.Equal(4, scene.ship.GetRoomContainingNode(pow.navigationAgent.toNode));
        // The cabin's stations take only the captain; others stand by in the room.
        var cabinNodes = scene.ship.GetStationsOfType(StationType.CaptainsCabin).Select(s => s.nodeNumber).ToList();
        Assert.Contains(cap.navigationAgent.toNode, cabinNodes);
        Assert.DoesNotContain(pow.navigationAgent.toNode, cabinNodes);
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void OrderIntoAFullRoomIsRefusedAndEndsTheSelection()
    {
        var setup = new ShipViewScene.Setup();
        foreach (string template in new[] { "carpenter", "runner", "fatGuy" }) {
            setup.crew.Add(new CrewMemberData { templateID = template, name = template, assignedRoom = 4, health = 1f });
        }
        var scene = Build(setup);
        AddRig();
        var pow = scene.crew.GetAllCrew().First(m => m.memberName == "Pow");

        Order(pow, 4);
        Assert.Equal(0, pow.assignedRoom);
        Assert.Equal(3, scene.crew.GetAssignedNumberInRoom(4));
        Assert.False(scene.interaction.IsSelectingRoom());
        Player.Step(120);
        Assert.Equal(0, scene.ship.GetRoomContainingNode(pow.navigationAgent.toNode));
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void PlayerVolleyTakesAmmoFromTheHoldAndFires()
    {
        var scene = Build();
        // The enemy is incapacitated (the voodoo spell's state): it holds its fire, and the captain
        // at the wheel wins the manoeuvre rolls, so it sails into the aligned lane that the aim
        // reaches; the side lanes are out of reach by design.
        scene.enemy.isSleeping = true;
        var cannons = scene.ship.GetStationsOfType(StationType.Cannon).Cast<CannonStation>().Select(c => c.GetVisualCannon()).ToList();
        var enemy = EvbeDex.Find.ChildTransformByName(scene.root, "EnemyShip");
        var hitTexts = Object.FindObjectOfType<HitDamageGUI>().hitGuiHolder;
        int ammo = GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo);
        WaitUntilLoadedAndInReach(scene, cannons, enemy);
        // Only the manned cannon loads; its ball is borrowed from the hold until it is fired.
        Assert.Single(cannons, c => c.IsReadyToShoot());
        Assert.Equal(ammo - 1, CommonCargoTracker.Instance.GetNumOfAvailableCargoOfType(Inventory.CargoType.Ammo));
        Assert.Equal(ammo, GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo));

        // A click with the controller held level is no aim: nothing fires.
        float hp = scene.enemy.GetHealth();
        Hold(2);
        Assert.Single(cannons, c => c.IsReadyToShoot());

        // Aimed eight units beyond the enemy, the ball falls in the water: no damage.
        Fire(scene, enemy.localPosition.z + 8);
        Assert.Equal(hp, scene.enemy.GetHealth());
        Assert.Equal(ammo - 1, GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo));
        Assert.Equal("Miss!", EvbeDex.Find.ComponentOnChild<TMPro.TextMeshProUGUI>(this, hitTexts.GetChild(0).gameObject, "Text").text);

        // Aimed at the enemy, the next ball hits full on.
        WaitUntilLoadedAndInReach(scene, cannons, enemy);
        Fire(scene, enemy.localPosition.z);
        Assert.DoesNotContain(cannons, c => c.IsReadyToShoot());
        Assert.True(scene.enemy.GetHealth() < hp);
        Assert.Equal(ammo - 2, GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo));
        Assert.Equal("Devastating!", EvbeDex.Find.ComponentOnChild<TMPro.TextMeshProUGUI>(this, hitTexts.GetChild(1).gameObject, "Text").text);
        Assert.Empty(scene.errors);
    }

    static void WaitUntilLoadedAndInReach(ShipViewScene.Built scene, List<VisualCannon> cannons, Transform enemy)
    {
        for (int i = 0; i < 100 && !(Mathf.Abs(enemy.localPosition.x) < 0.5f && enemy.localPosition.z > scene.settings.enemyShipDistanceMin + 1 && enemy.localPosition.z < scene.settings.enemyShipDistanceMax - 9 && cannons.Any(c => c.IsReadyToShoot())); i++) {
            Player.Step(30);
        }
    }

    /// <summary>
    /// Tilts the controller so the aim ring lands at that distance (40 to 80 degrees span the
    /// distance range), clicks, and waits out the flight.
    /// </summary>
    static void Fire(ShipViewScene.Built scene, float distance)
    {
        float t = Mathf.InverseLerp(scene.settings.enemyShipDistanceMin, scene.settings.enemyShipDistanceMax, distance + 0.1f);
        TBDaydreamController.SetRotation(Quaternion.Euler(40 + 40 * t, 0, 0));
        Player.Step(1);
        Hold(2);
        // A ball flies about five seconds this far.
        Player.Step(300);
    }

    [Fact]
    public void EnemyCannonsSplashOnAMissAndHitRoomsWhileASmallCrewStaysAboard()
    {
        var scene = Build();
        var sounds = new List<string>();
        Application.LogCallback listen = (text, trace, type) => sounds.Add(text);
        Application.logMessageReceived += listen;
        // Each shot's hit roll draws on the enemy's own unseeded dice, so its gunners' accuracy
        // is set: first they all miss, then they all hit.
        scene.enemyAI.accuracy = 0;
        for (int i = 0; i < 40 && !sounds.Any(t => t.Contains("'WaterSplash'")); i++) {
            Player.Step(30);
        }
        Assert.Contains(sounds, t => t.Contains("'WaterSplash'"));
        Assert.Equal(1f, ShipViewGameLogic.PlayerHealth);
        scene.enemyAI.accuracy = 1;
        for (int i = 0; i < 60 && ShipViewGameLogic.PlayerHealth == 1f; i++) {
            Player.Step(30);
        }
        Application.logMessageReceived -= listen;
        Assert.True(ShipViewGameLogic.PlayerHealth < 1f);
        // Three hands, all kept to sail and shoot: this pirate never boards.
        Assert.Equal(3, scene.enemyAI.crewMembers.Count);
        Assert.Equal(0, scene.crew.GetNumberOfIntrudersOnBoard());
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void EnemyAISendsBoardersOfARolledKindThroughTheEntryRoom()
    {
        // The dice (seeds) that give each kind of wave.
        ShipViewScene.Built scene = null;
        foreach (var (seed, kind) in new[] { (2, CrewMember.typeThief), (0, CrewMember.typeBerserk), (3, CrewMember.typeAssassin) }) {
            Player.Reset();
            scene = Build(new ShipViewScene.Setup { enemy = TetraAiShipType.VeryHardPirate });
            UnityEngine.Random.InitState(seed);
            for (int i = 0; i < 120 && scene.crew.GetNumberOfIntrudersOnBoard() == 0; i++) {
                Player.Step(10);
            }
            // All in: two of its eight go, after the first boarding time, into the medbay that
            // the layout marks as the entry.
            var boarders = scene.crew.GetAllCrew().Where(m => m.IsIntruder).ToList();
            Assert.Equal(2, boarders.Count);
            Assert.All(boarders, m => Assert.Equal(kind, m.type));
            Assert.All(boarders, m => Assert.Equal(2, scene.ship.GetRoomContainingNode(m.navigationAgent.fromNode)));
            Assert.Equal(2, scene.enemyAI.crewMembers.Count(c => c.isCurrentlyIntruding));
            Assert.True(Time.time >= scene.settings.enemyFirstintrusionMinimumTime - 1);
            Assert.Empty(scene.errors);
        }
        // Boarders who lose heart run for an exit; those who get away are back aboard their ship.
        scene.settings.intrudersRunAwayWhenHealthBelow = 2;
        Assert.True(StepUntil(() => scene.crew.GetNumberOfIntrudersOnBoard() == 0));
        Assert.Equal(0, scene.enemyAI.crewMembers.Count(c => c.isCurrentlyIntruding));
    }

    [Fact]
    public void BoardersWhoGetAwayManTheirRoomsAgain()
    {
        Player.Reset();
        var scene = Build(new ShipViewScene.Setup { enemy = TetraAiShipType.VeryHardPirate });
        var ai = scene.enemyAI;
        // One hand a room, so each boarder leaves a room unmanned.
        ai.crewMembers.RemoveRange(ai.rooms.Count, ai.crewMembers.Count - ai.rooms.Count);
        UnityEngine.Random.InitState(0);
        for (int i = 0; i < 120 && scene.crew.GetNumberOfIntrudersOnBoard() == 0; i++) {
            Player.Step(10);
        }
        Assert.True(ai.rooms.Count(r => r.IsManned) < ai.rooms.Count);
        scene.settings.intrudersRunAwayWhenHealthBelow = 2;
        Assert.True(StepUntil(() => scene.crew.GetNumberOfIntrudersOnBoard() == 0));
        Assert.Equal(ai.rooms.Count, ai.rooms.Count(r => r.IsManned));
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void AnAgentSentToANodeItCannotReachFinishesItsEdgeAndCanBeSentOn()
    {
        var graph = new NavigationGraph();
        graph.AddNode(new NavigationGraph.Node { position = new Vector3(0, 0, 0) });
        graph.AddNode(new NavigationGraph.Node { position = new Vector3(1, 0, 0) });
        graph.AddNode(new NavigationGraph.Node { position = new Vector3(2, 0, 0) });
        graph.AddEdge(0, 1, new NavigationGraph.Edge { cost = 1 });
        var agent = new NavigationAgent(graph, 0);
        agent.SetGoal(1);
        agent.Think(10);
        agent.Move(0.5f);
        agent.SetGoal(2);
        agent.Think(10);
        Assert.Equal(Vector3.zero, agent.GetNextNode());
        agent.SetGoal(1);
        agent.Move(1f);
        Assert.Equal(1, agent.GetStoppedAtNode());
    }

    /// <summary>The ship view as a fresh voyage enters it.</summary>
    static ShipViewScene.Built Build(ShipViewScene.Setup setup = null)
    {
        GameData.session.ResetPlaythroughData(PlaythroughResetState.Reset);
        return ShipViewScene.Build(setup);
    }
}
