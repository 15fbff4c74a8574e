/*
 * Tests standalone sword-fighting and movement prototypes, each built in code on top of
 * BuildCommonScene. They cover a horde wave game with its sword and bottles, a fencing duel, an
 * earlier wave prototype, cannon staging, location movement with teleport, chest and pickups, and
 * several sword controllers. Contacts are delivered by hand: Collide and SendMessage call
 * OnCollisionEnter, OnTriggerEnter and OnTriggerExit directly, Swing moves the controller to give
 * the sword speed, and TBDaydreamController and Input press buttons and keys. Builders keep
 * objects inactive while wiring fields and activate them last, so components wake with their
 * fields set. Frame counts treat 60 steps as a second.
 */
using System.Linq;
using TButt;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SwordTests;

public class PrototypeTests : GameTest
{
    private static void Collide(GameObject receiver, GameObject other)
    {
        // The other object must have a Collider, because it fills both the Collision and its
        // single ContactPoint, placed at the other's position.
        Collider collider = other.GetComponent<Collider>();
        // SendMessage calls OnCollisionEnter on each component of the receiver that has it.
        receiver.SendMessage("OnCollisionEnter", new Collision(collider, new ContactPoint(other.transform.position, collider)));
    }

    private static GameObject Trigger(GameObject parent, string path)
    {
        GameObject go = Child(parent, path);
        // A trigger collider reports overlaps without blocking.
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go;
    }

    // Swings the controller fast enough, for long enough, that the sword counts a slash.
    private static void Swing()
    {
        // Moves 0.2 along x each frame for 6 frames: 1.2 units in a tenth of a second, or 12 units
        // a second.
        Transform controller = ControllerTransform.Instance.transform;
        for (int i = 0; i < 6; i++)
        {
            controller.position += new Vector3(0.2f, 0, 0);
            Player.Step(1);
        }
    }

    /// <summary>
    /// Keeps the parts of the horde scene that a test reads after building.
    /// </summary>
    private class Hoard
    {
        public HoardWaveManager game;
        public HoardSwordController sword;
        public HoardRunningEnemy runner;
        public HoardThrowerEnemy thrower;
        public GameObject[] crosses;
    }

    // The horde scene: the game with three lanes, one runner, one thrower enabled at 1 s, and the
    // player's sword on the controller.
    private static Hoard BuildHoard()
    {
        BuildCommonScene();
        // The holder is inactive, so the barrel, explosion and bottle templates under it do not
        // run themselves.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var hoard = new Hoard();

        GameObject runner = new GameObject("Runner");
        runner.SetActive(false);
        // The runner starts at z -10. The test finds it inactive after the first frame and waits
        // for the wave manager to bring it on.
        runner.transform.position = new Vector3(0, 0, -10);
        GameObject hips = Body(runner, "Hips");
        // The runner's hips are of the Waveform type; the thrower's hips keep the default type.
        hips.AddComponent<SwordFightingTest.SwordEnemyCollider>().type = SwordFightingTest.SwordEnemyCollider.Type.Waveform;
        hips.AddComponent<HoardRagdollCollider>();
        // The runner's sword is a trigger with its own rigidbody, and the game's OnTriggerEnter
        // counts it as a wound to the player.
        GameObject runnerSword = Trigger(runner, "SwordCollider");
        runnerSword.AddComponent<Rigidbody>();
        runner.AddComponent<IK>();
        hoard.runner = runner.AddComponent<HoardRunningEnemy>();
        hoard.runner.transHips = hips.transform;
        hoard.runner.swordCollider = runnerSword.transform;
        runner.SetActive(true);

        GameObject thrower = new GameObject("Thrower");
        thrower.SetActive(false);
        // The thrower is left inactive; the wave manager enables it after its
        // throwingEnemyEnableTime of 1 second.
        thrower.transform.position = new Vector3(4, 2, 12);
        GameObject throwerHips = Body(thrower, "Hips");
        throwerHips.AddComponent<SwordFightingTest.SwordEnemyCollider>();
        throwerHips.AddComponent<HoardRagdollCollider>();
        hoard.thrower = thrower.AddComponent<HoardThrowerEnemy>();
        hoard.thrower.anim = thrower.AddComponent<Animator>();
        hoard.thrower.transHips = throwerHips.transform;
        hoard.thrower.throwSpawn = Child(thrower, "ThrowSpawn").transform;
        hoard.thrower.throwingObject = Body(thrower, "Thrown");
        Trigger(hoard.thrower.throwingObject, "ThrowerSword").AddComponent<ColliderTriggerEvent>();
        hoard.thrower.bottle = Child(thrower, "Thrown/Bottle");
        hoard.thrower.brokenBottle = Child(thrower, "Thrown/Broken");
        hoard.thrower.sparkHit = Child(thrower, "Thrown/Spark");
        // Bottle, broken bottle and spark start hidden. The bottle showing is how the test knows a
        // throw is under way.
        hoard.thrower.bottle.SetActive(false);
        hoard.thrower.brokenBottle.SetActive(false);
        hoard.thrower.sparkHit.SetActive(false);

        GameObject game = new GameObject("Game");
        game.SetActive(false);
        game.AddComponent<BoxCollider>();
        for (int i = 0; i < 3; i++)
        {
            Transform spawn = Child(game, "Paths/Lane" + i + "/Spawn").transform;
            // The lanes sit at x -2, 0 and 2 at z 15, each spawn facing down -z, toward the
            // origin.
            spawn.position = new Vector3(i * 2 - 2, 0, 15);
            spawn.forward = new Vector3(0, 0, -1);
        }
        hoard.game = game.AddComponent<HoardWaveManager>();
        hoard.game.pathHolder = Child(game, "Paths").transform;
        hoard.game.enemies = new[] { hoard.runner };
        hoard.game.throwingEnemy = new[] { hoard.thrower };
        // One enable time per thrower, in seconds.
        hoard.game.throwingEnemyEnableTime = new[] { 1f };
        hoard.game.rollingBarrelPrefab = Body(prefabs, "Barrel");
        hoard.game.barrelExplosionPrefab = Child(prefabs, "Explosion");
        hoard.game.barrelExplosionPrefab.AddComponent<ParticleSystem>();
        // Three crosses, all hidden; the first wound shows Cross2, as the horde test checks.
        hoard.crosses = Enumerable.Range(0, 3).Select(i => Child(game, "Lives/Cross" + i)).ToArray();
        foreach (GameObject cross in hoard.crosses) cross.SetActive(false);
        hoard.game.crosses = hoard.crosses;
        hoard.game.playerDamageFX = Child(game, "DamageFX").transform;
        // The game-over canvas holds two texts that the end of the game fills: thrown-sword hits
        // and enemy hits.
        hoard.game.gameOverCanvas = Child(game, "GameOver");
        hoard.game.thrownSwordHitText = Child(game, "GameOver/Thrown").AddComponent<Text>();
        hoard.game.enemyHitText = Child(game, "GameOver/Hits").AddComponent<Text>();

        GameObject swordObject = new GameObject("HoardSword");
        swordObject.SetActive(false);
        HoardSwordController sword = swordObject.AddComponent<HoardSwordController>();
        GameObject swordCollider = Body(swordObject, "SwordCollider");
        sword.playerSwordCollider = swordCollider.AddComponent<ColliderCollisionEvent>();
        sword.playerSwordTrigger = Trigger(swordObject, "SwordTrigger").AddComponent<ColliderTriggerEvent>();
        sword.measurePoint = Child(swordObject, "MeasurePoint").transform;
        sword.swordVisual = Child(swordObject, "Visual");
        sword.swordThrown = Body(swordObject, "Thrown");
        // The held-bottle prefab has a RotationHolder/Bottle path beneath it.
        sword.HoldThrowingBottlePrefab = Child(prefabs, "HoldBottle");
        Child(sword.HoldThrowingBottlePrefab, "RotationHolder/Bottle");
        sword.ThrowBottlePrefab = Body(prefabs, "ThrowBottle");
        hoard.sword = sword;

        // The game is activated before the sword, and one frame lets both start before the test
        // reads anything.
        game.SetActive(true);
        swordObject.SetActive(true);
        Player.Step(1);
        return hoard;
    }

    [Fact]
    public void HoardSwordAndBottleKnockDownEnemiesAndThreeWoundsEndTheGame()
    {
        Hoard hoard = BuildHoard();
        Assert.False(hoard.runner.gameObject.activeSelf);
        // The runner comes on within ten seconds, and by then the thrower is active too.
        Assert.True(StepUntil(() => hoard.runner.enemyIsActive, 10 * 60));
        Assert.True(hoard.thrower.gameObject.activeSelf);

        // A slow touch is not a slash; a swing knocks the runner down.
        GameObject hips = hoard.runner.transHips.gameObject;
        // A contact with no speed behind it leaves the runner hittable.
        Collide(hoard.sword.playerSwordCollider.gameObject, hips);
        Assert.True(hoard.runner.GetCanGetHitByPlayer());
        // After a Swing the same contact knocks the runner down: it can no longer be hit, and its
        // hips fall as a non-kinematic body.
        Swing();
        Collide(hoard.sword.playerSwordCollider.gameObject, hips);
        Assert.False(hoard.runner.GetCanGetHitByPlayer());
        Assert.False(hips.GetComponent<Rigidbody>().isKinematic);

        // The thrower's bottle, struck by the sword while in flight, is deflected.
        Assert.True(StepUntil(() => hoard.thrower.bottle.activeSelf, 8 * 60));
        // Forty frames after the bottle shows, the sword's trigger is sent to the thrown object,
        // and the broken bottle appears.
        Player.Step(40);
        GameObject thrown = hoard.thrower.throwingObject.transform.GetChild(0).gameObject;
        thrown.SendMessage("OnTriggerEnter", hoard.sword.playerSwordTrigger.GetComponent<Collider>());
        Assert.True(hoard.thrower.brokenBottle.activeSelf);

        // A bottle the player throws blows up a rolling barrel and the thrower beside it.
        HoardWaveManager.Barrel barrel = Object.FindObjectsOfType<HoardWaveManager.Barrel>().First();
        // The barrel is placed at the first child of lane 0, and the thrower is moved 1 unit to
        // its side.
        barrel.ResetPos(hoard.game.pathHolder.GetChild(0).GetChild(0));
        hoard.thrower.transform.position = barrel.transform.position + new Vector3(1, 0, 0);
        // Holding the click swaps the sword for a bottle, and the release throws it.
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        Assert.False(hoard.sword.swordVisual.activeSelf);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);
        // The thrown bottle is the one ragdoll collider of type Bottle; Single fails unless there
        // is exactly one.
        GameObject bottle = Object.FindObjectsOfType<HoardRagdollCollider>().Single(c => c.coll.type == SwordFightingTest.SwordEnemyCollider.Type.Bottle).gameObject;
        Collide(barrel.gameObject, bottle);
        Assert.False(barrel.gameObject.activeSelf);
        Assert.False(hoard.thrower.canThrow);

        // Three wounds, half a second apart: the second, too soon after the first, does not count.
        GameObject runnerSword = hoard.runner.swordCollider.gameObject;
        // Two wounds in the same frame show only one cross.
        hoard.game.SendMessage("OnTriggerEnter", runnerSword.GetComponent<Collider>());
        hoard.game.SendMessage("OnTriggerEnter", runnerSword.GetComponent<Collider>());
        Assert.Equal(new[] { false, false, true }, hoard.crosses.Select(c => c.activeSelf));
        // Forty frames apart, each wound counts: the thrown object and the runner's sword again
        // make three, and the game-over canvas shows.
        Player.Step(40);
        hoard.game.SendMessage("OnTriggerEnter", thrown.GetComponent<Collider>());
        Player.Step(40);
        Assert.False(hoard.game.gameOverCanvas.activeSelf);
        hoard.game.SendMessage("OnTriggerEnter", runnerSword.GetComponent<Collider>());
        Assert.True(hoard.game.gameOverCanvas.activeSelf);
        // Once the game ends, the texts read one thrown-sword hit and a nonzero enemy-hit count.
        Assert.Equal("1", hoard.game.thrownSwordHitText.text);
        Assert.NotEqual("0", hoard.game.enemyHitText.text);
        // Game over also takes the runner off.
        Assert.False(hoard.runner.gameObject.activeSelf);
    }

    [Fact]
    public void APlayersBottleLeavesARunningEnemyStanding()
    {
        Hoard hoard = BuildHoard();
        Assert.True(StepUntil(() => hoard.runner.enemyIsActive, 10 * 60));
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);
        GameObject bottle = Object.FindObjectsOfType<HoardRagdollCollider>().Single(c => c.coll.type == SwordFightingTest.SwordEnemyCollider.Type.Bottle).gameObject;

        // The player's bottle is collided straight into the runner's hips.
        Collide(bottle, hoard.runner.transHips.gameObject);

        // The runner stays hittable, with kinematic hips: unlike the sword, the bottle does not
        // knock down a running enemy.
        Assert.True(hoard.runner.GetCanGetHitByPlayer());
        Assert.True(hoard.runner.transHips.GetComponent<Rigidbody>().isKinematic);
    }

    private class Fencing
    {
        public FencingLogic logic;
        public SwordCollision sword;
        public EnemySwordCollision enemySword;
    }

    // The duel: every object the logic shows or hides is a child of its own; the parry, break and
    // disarm zones carry the colliders that the player's sword reports.
    private static Fencing BuildFencing()
    {
        var fencing = new Fencing();
        GameObject root = new GameObject("Fencing");
        root.SetActive(false);
        fencing.logic = root.AddComponent<FencingLogic>();
        // Every public field of FencingLogic is filled by type. GameObject fields get a child of
        // the same name, Transform fields a child's transform, and Text fields a Text component on
        // a child.
        foreach (var field in typeof(FencingLogic).GetFields())
        {
            // Zones, texts, effects and screens start hidden.
            if (field.FieldType == typeof(GameObject)) field.SetValue(fencing.logic, Child(root, field.Name));
            // Every GameObject field except swordCollider starts hidden.
            if (field.FieldType == typeof(GameObject) && field.Name != "swordCollider") Child(root, field.Name).SetActive(false);
            else if (field.FieldType == typeof(Transform)) field.SetValue(fencing.logic, Child(root, field.Name).transform);
            else if (field.FieldType == typeof(Text)) field.SetValue(fencing.logic, Child(root, field.Name).AddComponent<Text>());
        }
        fencing.logic.enemyAnim = root.AddComponent<Animator>();
        // No trails, and three parry icons, one per parry before a break.
        fencing.logic.trail = new TrailRenderer[0];
        fencing.logic.parryIcons = new[] { Child(root, "Icon0"), Child(root, "Icon1"), Child(root, "Icon2") };
        // A, B and D share one direction, +x; SwingInto moves the velocity point along -x, against
        // it.
        fencing.logic.directionA = fencing.logic.directionB = fencing.logic.directionD = new Vector3(1, 0, 0);
        // Unity reports trigger contacts only when one side has a rigidbody, and kinematic ones
        // keep physics from moving the swords.
        fencing.logic.sword.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        fencing.logic.enemySword.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        // These nine zone objects get trigger colliders.
        foreach (string zone in new[] { "parryA", "parryB", "parryD", "breakA", "breakB", "breakC", "breakD", "disarmA", "playerCol" })
        {
            GameObject go = (GameObject)typeof(FencingLogic).GetField(zone).GetValue(fencing.logic);
            go.AddComponent<BoxCollider>().isTrigger = true;
        }
        fencing.sword = fencing.logic.sword.gameObject.AddComponent<SwordCollision>();
        // Each Collider field of SwordCollision takes the collider of the FencingLogic object with
        // the same name. A name with no such field in FencingLogic is left unset.
        foreach (var field in typeof(SwordCollision).GetFields().Where(f => f.FieldType == typeof(Collider)))
        {
            var zone = typeof(FencingLogic).GetField(field.Name);
            if (zone != null) field.SetValue(fencing.sword, ((GameObject)zone.GetValue(fencing.logic)).GetComponent<Collider>());
        }
        fencing.enemySword = fencing.logic.enemySword.gameObject.AddComponent<EnemySwordCollision>();
        // The enemy's sword reports its hits against the player's collider.
        fencing.enemySword.playerCol = fencing.logic.playerCol.GetComponent<Collider>();
        root.SetActive(true);
        Player.Step(1);
        return fencing;
    }

    // A fast swing against the direction of the attacks, then the sword enters the zone.
    private static void SwingInto(Fencing fencing, GameObject zone)
    {
        // A move of -0.3 in x in one frame, 18 units a second, against the attack directions. The
        // trigger message follows that frame.
        fencing.logic.velObj.position += new Vector3(-0.3f, 0, 0);
        Player.Step(1);
        fencing.sword.SendMessage("OnTriggerEnter", zone.GetComponent<Collider>());
    }

    [Fact]
    public void FencingThreeParriesOpenABreakAndBreakHitsWinTheDuel()
    {
        Fencing fencing = BuildFencing();
        FencingLogic logic = fencing.logic;
        for (int parry = 0; parry < 3; parry++)
        {
            // Waits up to two seconds for a parry window, in which exactly one of A, B and D is
            // open.
            Assert.True(StepUntil(() => logic.parryActive.activeSelf, 120));
            GameObject zone = new[] { logic.parryA, logic.parryB, logic.parryD }.Single(z => z.activeSelf);
            // A slow touch of the zone is no parry.
            fencing.sword.SendMessage("OnTriggerEnter", zone.GetComponent<Collider>());
            Player.Step(1);
            Assert.True(zone.activeSelf);
            SwingInto(fencing, zone);
            Assert.False(zone.activeSelf);
            // Each parry shows the next icon, 0, 1, then 2.
            Assert.True(logic.parryIcons[parry].activeSelf);
        }
        Assert.Contains("Break", logic.enemyAnim.triggers);
        Assert.True(logic.breakA.activeSelf);

        // One swing opens the break, and the 99 messages after it count without a fresh swing: 1 +
        // 99 = 100 hits, as the win text shows.
        SwingInto(fencing, logic.breakA);
        for (int i = 1; i < 100; i++) fencing.sword.SendMessage("OnTriggerEnter", logic.breakB.GetComponent<Collider>());
        Assert.Equal(0f, logic.enemyHealthBar.localScale.x);
        Player.Step(1);
        Assert.Contains("Dead", logic.enemyAnim.triggers);
        // After 125 more frames the win screen shows and the logic object is off.
        Player.Step(125);
        Assert.True(logic.winScreen.activeSelf);
        Assert.False(logic.gameObject.activeSelf);
        Assert.Equal("100", logic.winHitText.text);
    }

    [Fact]
    public void FencingBlockedStrikesCostNothingAndTwentyUnblockedOnesLoseTheDuel()
    {
        Fencing fencing = BuildFencing();
        FencingLogic logic = fencing.logic;
        Collider player = logic.playerCol.GetComponent<Collider>();

        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        // While the click is held, the strike is blocked: blockFX shows and the player's bar stays
        // full.
        fencing.enemySword.SendMessage("OnTriggerEnter", player);
        Assert.True(logic.blockFX.gameObject.activeSelf);
        Assert.Equal(Vector3.one, logic.playerHealthBar.localScale);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);
        // Letting go brings the sword back.
        Assert.True(logic.sword.gameObject.activeSelf);

        // Twenty unblocked strikes empty the player's bar. Two frames later the game-over screen
        // shows, with 0 hits landed.
        for (int i = 0; i < 20; i++) fencing.enemySword.SendMessage("OnTriggerEnter", player);
        Assert.Equal(0f, logic.playerHealthBar.localScale.x);
        Player.Step(2);
        Assert.True(logic.gameOverScreen.activeSelf);
        Assert.False(logic.gameObject.activeSelf);
        Assert.Equal("0", logic.loseHitText.text);
    }

    [Fact]
    public void PrototypeWaveEnemyRunsUpIsBlockedStruckAndThreeWoundsEndTheGame()
    {
        BuildCommonScene();
        GameObject enemyObject = new GameObject("Enemy");
        enemyObject.SetActive(false);
        // The enemy starts at z -10, and after the first frame the manager has taken it off until
        // its run begins.
        enemyObject.transform.position = new Vector3(0, 0, -10);
        GameObject hips = Body(enemyObject, "Hips");
        hips.AddComponent<SwordFightingTest.SwordEnemyCollider>().type = SwordFightingTest.SwordEnemyCollider.Type.Normal;
        GameObject enemySword = Trigger(enemyObject, "SwordCollider");
        enemySword.AddComponent<Rigidbody>();
        enemyObject.AddComponent<IK>().rightHandObj = Child(enemyObject, "Hand").transform;
        SwordfightingEnemy enemy = enemyObject.AddComponent<SwordfightingEnemy>();
        enemy.transHips = hips.transform;
        enemy.sword = Child(enemyObject, "Hand/Sword").transform;
        enemy.swordCollider = enemySword.transform;
        enemy.blockingPosesHolder = Child(enemyObject, "Poses").transform;
        // Three blocking poses go under the holder.
        for (int i = 0; i < 3; i++) Child(enemyObject, "Poses/Pose" + i);
        enemyObject.SetActive(true);

        GameObject gameObject = new GameObject("Game");
        gameObject.SetActive(false);
        gameObject.AddComponent<BoxCollider>();
        Transform spawn = Child(gameObject, "Paths/Lane/Spawn").transform;
        // A single lane, with its spawn at z 12 facing down -z.
        spawn.position = new Vector3(0, 0, 12);
        spawn.forward = new Vector3(0, 0, -1);
        PrototypeSwordFightWaveManager game = gameObject.AddComponent<PrototypeSwordFightWaveManager>();
        game.enemies = new[] { enemy };
        game.pathHolder = Child(gameObject, "Paths").transform;
        ThrowerEnemy[] throwers = Enumerable.Range(0, 3).Select(i => Thrower(gameObject, i)).ToArray();
        game.throwingEnemy = throwers.Select(t => t.gameObject).ToArray();
        // Only the first thrower comes on within the test; the others wait 100 seconds.
        game.throwingEnemyEnableTime = new[] { 0.5f, 100f, 100f };
        game.swordPosesHolder = Child(gameObject, "SwordPoses").transform;
        Child(gameObject, "SwordPoses/High");
        game.crosses = Enumerable.Range(0, 3).Select(i => Child(gameObject, "Lives/Cross" + i)).ToArray();
        foreach (GameObject cross in game.crosses) cross.SetActive(false);
        game.playerDamageFX = Child(gameObject, "DamageFX").transform;
        // Three Transform fields are set by reflection, each from a child of the same name under
        // Sword.
        foreach (string part in new[] { "swordVisual", "swordPosNormal", "swordPosBlock" })
            typeof(PrototypeSwordFightWaveManager).GetField(part).SetValue(game, Child(gameObject, "Sword/" + part).transform);
        game.swordCollider = Child(gameObject, "Sword/Collider");
        game.swordTrigger = Child(gameObject, "Sword/Trigger");
        game.blockCollider = Child(gameObject, "Sword/Block");
        game.gameOverCanvas = Child(gameObject, "GameOver");
        game.thrownSwordHitText = Child(gameObject, "GameOver/Thrown").AddComponent<Text>();
        game.enemyHitText = Child(gameObject, "GameOver/Hits").AddComponent<Text>();

        GameObject swordObject = new GameObject("SwordThrow");
        swordObject.SetActive(false);
        SwordThrow sword = swordObject.AddComponent<SwordThrow>();
        GameObject swordCollider = Body(swordObject, "SwordCollider");
        sword.playerSwordCollider = swordCollider.AddComponent<ColliderCollisionEvent>();
        sword.playerSwordTrigger = Trigger(swordObject, "SwordTrigger").AddComponent<ColliderTriggerEvent>();
        sword.measurePoint = Child(swordObject, "MeasurePoint").transform;
        sword.swordVisual = Child(swordObject, "Visual");
        sword.swordThrown = Body(swordObject, "Thrown");
        gameObject.SetActive(true);
        swordObject.SetActive(true);
        Player.Step(1);
        Assert.False(enemyObject.activeSelf);

        // The first thrower comes in at half a second; its bottle, struck in flight, is deflected.
        Player.Step(40);
        Assert.True(throwers[0].gameObject.activeSelf);
        Assert.False(throwers[1].gameObject.activeSelf);
        Assert.True(StepUntil(() => throwers[0].anim.triggers.Contains("Throw"), 8 * 60));
        // Seventy-five frames after the Throw trigger, the thrown object is struck and the spark
        // shows.
        Player.Step(75);
        GameObject thrown = throwers[0].throwingObject.transform.GetChild(0).gameObject;
        thrown.SendMessage("OnTriggerEnter", sword.playerSwordTrigger.GetComponent<Collider>());
        Assert.True(throwers[0].sparkHit.activeSelf);

        // The enemy runs up from its lane and stops short of the player, then attacks.
        Assert.True(StepUntil(() => enemy.enemyIsActive, 4 * 60));
        Assert.True(StepUntil(() => enemyObject.GetComponent<Animator>().triggers.Any(t => t.StartsWith("Attack")), 10 * 60));
        // The enemy stops between 0.1 and 1.9 units from the origin.
        Assert.InRange(enemyObject.transform.position.magnitude, 0.1f, 1.9f);

        // Holding the click blocks: the enemy's blow becomes HitBlocked, and no cross shows.
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        gameObject.SendMessage("OnTriggerEnter", enemySword.GetComponent<Collider>());
        Assert.Contains("HitBlocked", enemyObject.GetComponent<Animator>().triggers);
        Assert.False(game.crosses[2].activeSelf);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);

        // A Swing, then contact with the hips: the enemy is hit and falls as a non-kinematic body.
        Swing();
        Collide(swordCollider, hips);
        Assert.True(enemy.GetIsHit());
        Assert.False(hips.GetComponent<Rigidbody>().isKinematic);

        // Three wounds 40 frames apart all count and end the game, which takes the enemy off.
        for (int wound = 0; wound < 3; wound++)
        {
            gameObject.SendMessage("OnTriggerEnter", enemySword.GetComponent<Collider>());
            Player.Step(40);
        }
        Assert.True(game.gameOverCanvas.activeSelf);
        Assert.False(enemyObject.activeSelf);
        Assert.NotEqual("0", game.enemyHitText.text);
        Assert.Equal("1", game.thrownSwordHitText.text);
    }

    /// <summary>
    /// Builds a thrower under the game object, inactive until its enable time, with the parts
    /// ThrowerEnemy is given.
    /// </summary>
    private static ThrowerEnemy Thrower(GameObject game, int index)
    {
        GameObject go = Child(game, "Thrower" + index);
        go.SetActive(false);
        ThrowerEnemy thrower = go.AddComponent<ThrowerEnemy>();
        thrower.anim = go.AddComponent<Animator>();
        thrower.transHips = Body(go, "Hips").transform;
        thrower.throwSpawn = Child(go, "ThrowSpawn").transform;
        thrower.throwingObject = Body(go, "Thrown");
        Trigger(thrower.throwingObject, "ThrowerSword").AddComponent<ColliderTriggerEvent>();
        thrower.sparkHit = Child(go, "Spark");
        thrower.sparkHit.SetActive(false);
        return thrower;
    }

    /// <summary>
    /// The press and the release take one frame each, two frames in all.
    /// </summary>
    private static void Tap(KeyCode key)
    {
        Input.Press(key);
        Player.Step(1);
        Input.Release(key);
        Player.Step(1);
    }

    [Fact]
    public void StagingKeysMoveTheCamerasFireTheCannonsAndCycleTheCharacters()
    {
        BuildCommonScene();
        GameObject stage = new GameObject("Stage");
        stage.SetActive(false);
        CannonStaging staging = stage.AddComponent<CannonStaging>();
        staging.camTrans = Child(stage, "Cam").transform;
        staging.cannons = new[] { Child(stage, "Cannon0"), Child(stage, "Cannon1") };
        foreach (GameObject cannon in staging.cannons) Child(cannon, "Model").AddComponent<Animator>();
        // The second ball slot is null, so only cannon 0 has a ball.
        staging.cannonBalls = new[] { Child(stage, "Ball0").transform, null };
        staging.magic = new[] { Child(stage, "Magic") };
        Child(staging.magic[0], "Hit").SetActive(false);
        Child(staging.magic[0], "Normal");
        MoveCamera moveCamera = Child(stage, "FreeCam").AddComponent<MoveCamera>();
        MoveToCharacter characters = stage.AddComponent<MoveToCharacter>();
        characters.characterHolder = Child(stage, "Characters").transform;
        // The characters stand at x 0, 3 and 6, at z 4.
        for (int i = 0; i < 3; i++) Child(stage, "Characters/C" + i).transform.position = new Vector3(i * 3, 0, 4);
        // A straight curve from 0 to 1 over one unit of time.
        characters.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        stage.SetActive(true);
        Player.Step(1);
        GameObject ball = staging.cannonBalls[0].gameObject;
        Assert.False(ball.activeSelf);

        // Space fires cannon 0: its ball becomes visible and dynamic, the cannon model gets Shoot,
        // and the magic shows Hit.
        Tap(KeyCode.Space);
        Assert.True(ball.activeSelf && !ball.GetComponent<Rigidbody>().isKinematic);
        Assert.Contains("Shoot", Child(staging.cannons[0], "Model").GetComponent<Animator>().triggers);
        Assert.True(Child(staging.magic[0], "Hit").activeSelf);
        // Four seconds later the magic is back to Normal, and the ball's own collision hides it.
        Player.Step(4 * 60);
        Assert.True(Child(staging.magic[0], "Normal").activeSelf);
        ball.SendMessage("OnCollisionEnter");
        Assert.False(ball.activeSelf);

        // Right steps to the next cannon and from the last one back to the first; left from the
        // first wraps to the far end and steps back down to the first. The free camera does not
        // go left of its start.
        Tap(KeyCode.RightArrow);
        Assert.Equal(5f, staging.camTrans.localPosition.x);
        Tap(KeyCode.RightArrow);
        // With two cannons the second right step wraps the camera back to 0, while the free camera
        // sits at 10.
        Assert.Equal(0f, staging.camTrans.localPosition.x);
        Assert.Equal(10f, moveCamera.transform.localPosition.x);
        Tap(KeyCode.LeftArrow);
        Assert.Equal(10f, staging.camTrans.localPosition.x);
        Tap(KeyCode.LeftArrow);
        Tap(KeyCode.LeftArrow);
        Assert.Equal(0f, staging.camTrans.localPosition.x);
        Assert.Equal(0f, moveCamera.transform.localPosition.x);

        // A from the first character wraps round to the last one.
        Tap(KeyCode.A);
        // Lets half a second of the camera's transition pass.
        Player.Step(30);
        // The last character stands at (6, 0, 4), and the camera is expected within 1 unit of (6,
        // 1.8, 6).
        Vector3 camera = TButt.TBCameraRig.instance.GetActiveCameraObject().transform.position;
        // The last step of the transition is one frame short of the spot before the character.
        Assert.InRange(Vector3.Distance(new Vector3(6, 1.8f, 6), camera), 0f, 1f);
    }

    // The staging location: camera rig path, the player with its fade, a node to teleport to, the
    // chest and its meter. Returns the location object; the node is at (0, 1.4, 5).
    private static GameObject BuildLocation(out GameObject node, out GameObject chest)
    {
        BuildCommonScene();
        // This expects BuildCommonScene to have made CameraHolder; the rig path under it ends in
        // CenterEyeAnchor.
        Child(GameObject.Find("CameraHolder"), "OVRCameraRig(Clone)/TrackingSpace/CenterEyeAnchor");
        GameObject location = new GameObject("Location");
        Child(location, "Player/FadeSprite").AddComponent<SpriteRenderer>();
        // The node, chest and meter are made with no parent, not under the location.
        node = Child(null, "Node");
        node.transform.position = new Vector3(0, 1.4f, 5);
        node.AddComponent<BoxCollider>();
        Child(node, "NodeHighlighted").SetActive(false);
        chest = Child(null, "Chest");
        chest.AddComponent<Animator>();
        Child(null, "Meter").AddComponent<MeshRenderer>();
        return location;
    }

    [Fact]
    public void LocationMovementTeleportsToTheNodePointedAtAndOpensTheChestHeldOpen()
    {
        GameObject node, chest;
        GameObject location = BuildLocation(out node, out chest);
        // The chest is put 10 units to the side.
        chest.transform.position = new Vector3(10, 0, 0);
        Body(chest, "Lid/Lock/LockGeo");
        Body(chest, "Lid/Lock/ShackleGeo");
        location.AddComponent<LocationMovementLogic>();
        Player.Step(2);
        // Two frames in, the node is highlighted.
        Assert.True(Child(node, "NodeHighlighted").activeSelf);

        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        // Fifty frames after the click, the player stands at the node's position.
        Player.Step(50);
        Assert.Equal(node.transform.position, Child(location, "Player").transform.position);

        // Letting go of C too early leaves the chest shut; holding it a second opens it.
        Input.Press(KeyCode.C);
        // Thirty frames, half a second.
        Player.Step(30);
        Input.Release(KeyCode.C);
        Player.Step(1);
        Assert.False(chest.GetComponent<Animator>().GetBool("Opening"));
        Input.Press(KeyCode.C);
        // Sixty-five frames, just over a second.
        Player.Step(65);
        Input.Release(KeyCode.C);
        Assert.Contains("Open", chest.GetComponent<Animator>().triggers);
        // Opening detaches the lock geometry from the chest.
        Assert.Null(GameObject.Find("LockGeo").transform.parent);
    }

    [Fact]
    public void SwordTestEnemyComesOnTheAppButtonASideSlashOnItsSwordIsBlockedAndOneOnItsBodyFellsIt()
    {
        BuildCommonScene();
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // The enemy prefab sits under an inactive holder, and the app button brings an enemy made
        // from it.
        GameObject enemyPrefab = Child(prefabs, "SwordEnemy");
        enemyPrefab.AddComponent<LineRenderer>();
        GameObject body = Child(enemyPrefab, "Body");
        body.AddComponent<BoxCollider>();
        body.AddComponent<SwordFightingTest.SwordEnemyCollider>();
        GameObject enemySword = Child(enemyPrefab, "SwordHolder/Blade");
        enemySword.AddComponent<BoxCollider>();
        enemySword.AddComponent<SwordFightingTest.SwordEnemyCollider>().type = SwordFightingTest.SwordEnemyCollider.Type.Sword;
        Child(enemyPrefab, "Poses/Upright");
        SwordEnemy template = enemyPrefab.AddComponent<SwordEnemy>();
        // swordHolder and swordPoses are private, so they are set on the prefab by reflection.
        typeof(SwordEnemy).GetField("swordHolder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(template, Child(enemyPrefab, "SwordHolder").transform);
        typeof(SwordEnemy).GetField("swordPoses", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(template, Child(enemyPrefab, "Poses").transform);

        GameObject managerObject = new GameObject("EnemyManager");
        EnemyManager manager = managerObject.AddComponent<EnemyManager>();
        manager.enemyPrefab = enemyPrefab;
        manager.enemyStart = Child(managerObject, "Start").transform;
        // Enemies start at z 8 and stop at z 1.
        manager.enemyStart.position = new Vector3(0, 0, 8);
        manager.enemyStop = Child(managerObject, "Stop").transform;
        manager.enemyStop.position = new Vector3(0, 0, 1);

        GameObject swordObject = new GameObject("PlayerSword3");
        swordObject.SetActive(false);
        PlayerSword3 sword = swordObject.AddComponent<PlayerSword3>();
        sword.sword = Child(swordObject, "Sword").transform;
        sword.swordRB = sword.sword.gameObject.AddComponent<Rigidbody>();
        sword.measurePoint = Child(swordObject, "Sword/Tip").transform;
        sword.sparks = Child(swordObject, "Sparks").AddComponent<ParticleSystem>();
        sword.blood = Child(swordObject, "Blood").AddComponent<ParticleSystem>();
        sword.markers = Child(swordObject, "Markers").transform;
        Child(swordObject, "Markers/M0");
        GameObject collider = Body(swordObject, "Collider");
        sword.playerSwordCollider = collider.AddComponent<ColliderCollisionEvent>();
        sword.playerSwordTrigger = Trigger(swordObject, "Trigger").AddComponent<ColliderTriggerEvent>();
        sword.debugCompare = Child(swordObject, "Compare").transform;
        Child(swordObject, "Compare/Player").AddComponent<LineRenderer>();
        Child(swordObject, "Compare/Enemy").AddComponent<LineRenderer>();
        Child(swordObject, "Compare/Canvas/Text").AddComponent<Text>();
        swordObject.SetActive(true);
        Player.Step(1);

        // The app button brings one enemy, and 60 frames later it has moved in from z 8.
        TBDaydreamController.Press(TBAVRInputType.AppButton);
        TBDaydreamController.Release(TBAVRInputType.AppButton);
        Player.Step(2);
        SwordEnemy first = Object.FindObjectsOfType<SwordEnemy>().Single();
        Player.Step(60);
        Assert.True(first.transform.position.z < 8);

        // A swing into its blade shows sparks and marks the enemy hit.
        Swing();
        Collide(collider, Child(first.gameObject, "SwordHolder/Blade"));
        Assert.True(sword.sparks.isPlaying);
        Assert.True(first.GetIsHit());

        // A new enemy replaces the first; a slash on its body knocks it over, and it goes.
        TBDaydreamController.Press(TBAVRInputType.AppButton);
        TBDaydreamController.Release(TBAVRInputType.AppButton);
        Player.Step(2);
        // Unity's == reports a destroyed object as null, so this shows the first enemy is gone.
        Assert.True(first == null);
        SwordEnemy second = Object.FindObjectsOfType<SwordEnemy>().Single();
        Swing();
        // A slash on the body shows blood and adds a Rigidbody. The sword's collider switches off
        // until the trigger leaves the enemy.
        Collide(collider, Child(second.gameObject, "Body"));
        Assert.True(sword.blood.isPlaying);
        Assert.NotNull(second.GetComponent<Rigidbody>());
        Assert.False(collider.activeSelf);
        sword.playerSwordTrigger.SendMessage("OnTriggerExit", second.GetComponentInChildren<Collider>());
        Assert.True(collider.activeSelf);
        // One hundred twenty-five frames later the fallen enemy is destroyed.
        Player.Step(125);
        Assert.True(second == null);
    }

    [Fact]
    public void PhysicsSwordIsPulledToTheControllerTheShortWayRoundAndTheAKeySnapsItBack()
    {
        BuildCommonScene();
        GameObject swordObject = new GameObject("PlayerSword");
        swordObject.SetActive(false);
        PlayerSword sword = swordObject.AddComponent<PlayerSword>();
        sword.sword = Child(swordObject, "Sword").transform;
        // The rigidbody sits on a child body of the sword.
        sword.swordRB = Body(swordObject, "Sword/Body").GetComponent<Rigidbody>();
        Body(swordObject, "PlayerSwordCollider").AddComponent<ColliderCollisionEvent>();
        swordObject.SetActive(true);
        Player.Step(1);

        // The gap closes in one physics step; three quarters of a turn is pulled back a quarter.
        Transform controller = ControllerTransform.Instance.transform;
        // The controller moves 1 unit along z; closing that in one frame at 60 a second takes a
        // velocity of 60.
        controller.position += new Vector3(0, 0, 1);
        // The sword reaches 270 degrees of yaw the short way, a quarter turn backwards, so its y
        // angular velocity is negative.
        controller.rotation = Quaternion.Euler(0, 270, 0);
        Player.Step(1);
        Assert.Equal(60f, sword.swordRB.velocity.z, 3);
        Assert.Equal(-10f, sword.swordRB.angularVelocity.y, 3);

        // The A key zeroes both velocities.
        Tap(KeyCode.A);
        Assert.Equal(Vector3.zero, sword.swordRB.velocity);
        Assert.Equal(Vector3.zero, sword.swordRB.angularVelocity);
    }

    [Fact]
    public void SwordTestTwoShowsSparksOnTheBladeAndBloodOnTheBodyOnlyForAFreshSwing()
    {
        BuildCommonScene();
        GameObject enemyObject = new GameObject("SwordEnemy");
        enemyObject.SetActive(false);
        enemyObject.AddComponent<LineRenderer>();
        GameObject body = Body(enemyObject, "Body");
        body.AddComponent<SwordFightingTest.SwordEnemyCollider>();
        GameObject blade = Body(enemyObject, "SwordHolder/Blade");
        blade.AddComponent<SwordFightingTest.SwordEnemyCollider>().type = SwordFightingTest.SwordEnemyCollider.Type.Sword;
        Child(enemyObject, "Poses/Upright");
        SwordEnemy enemy = enemyObject.AddComponent<SwordEnemy>();
        enemy.autoAttack = false;
        typeof(SwordEnemy).GetField("swordHolder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(enemy, Child(enemyObject, "SwordHolder").transform);
        typeof(SwordEnemy).GetField("swordPoses", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(enemy, Child(enemyObject, "Poses").transform);
        enemyObject.SetActive(true);

        GameObject swordObject = new GameObject("PlayerSword2");
        swordObject.SetActive(false);
        PlayerSword2 sword = swordObject.AddComponent<PlayerSword2>();
        sword.sword = Child(swordObject, "Sword").transform;
        sword.swordRB = sword.sword.gameObject.AddComponent<Rigidbody>();
        sword.measurePoint = Child(swordObject, "Sword/Tip").transform;
        sword.sparks = Child(swordObject, "Sparks").AddComponent<ParticleSystem>();
        sword.blood = Child(swordObject, "Blood").AddComponent<ParticleSystem>();
        sword.markers = Child(swordObject, "Markers").transform;
        // M0 starts hidden while M1 is left as made; the still touch shows M0 and hides M1.
        Child(swordObject, "Markers/M0").SetActive(false);
        Child(swordObject, "Markers/M1");
        sword.enemySwordHolder = Child(enemyObject, "SwordHolder").transform;
        GameObject collider = Body(swordObject, "Collider");
        sword.playerSwordCollider = collider.AddComponent<ColliderCollisionEvent>();
        sword.playerSwordTrigger = Trigger(swordObject, "Trigger").AddComponent<ColliderTriggerEvent>();
        swordObject.SetActive(true);
        Player.Step(1);

        // A touch with the sword held still only marks the contact and lets the blade through.
        Collide(collider, blade);
        Assert.False(sword.sparks.isPlaying);
        Assert.True(Child(swordObject, "Markers/M0").activeSelf);
        Assert.False(Child(swordObject, "Markers/M1").activeSelf);
        Assert.False(collider.activeSelf);
        // The collider stays off until the trigger leaves the blade.
        sword.playerSwordTrigger.SendMessage("OnTriggerExit", blade.GetComponent<Collider>());
        Assert.True(collider.activeSelf);

        Swing();
        Collide(collider, blade);
        Assert.True(sword.sparks.isPlaying);
        sword.playerSwordTrigger.SendMessage("OnTriggerExit", blade.GetComponent<Collider>());

        // A swing that stopped half a second ago no longer counts.
        Swing();
        // Forty frames, two thirds of a second, after the swing stopped.
        Player.Step(40);
        Collide(collider, body);
        Assert.False(sword.blood.isPlaying);
        sword.playerSwordTrigger.SendMessage("OnTriggerExit", body.GetComponent<Collider>());
        Swing();
        Collide(collider, body);
        Assert.True(sword.blood.isPlaying);
    }

    [Fact]
    public void SingleSwordFightSwapsTheSwordForTheRolledShieldWhileTheButtonIsHeld()
    {
        BuildCommonScene();
        GameObject fightObject = new GameObject("SingleSwordFight");
        fightObject.SetActive(false);
        SingleSwordFight fight = fightObject.AddComponent<SingleSwordFight>();
        fight.playerSword = Child(fightObject, "PlayerSword");
        GameObject collider = Body(fight.playerSword, "Collider");
        fight.playerSwordCollider = collider.AddComponent<ColliderCollisionEvent>();
        fight.playerSwordTrigger = Trigger(fight.playerSword, "Trigger").AddComponent<ColliderTriggerEvent>();
        fight.blockingHolder = Child(fightObject, "Block");
        fight.blockingRotationContainer = Child(fightObject, "Block/Rotation").transform;
        fight.debugObject = Child(fightObject, "Debug").transform;
        GameObject enemy = Body(null, "Enemy");
        fightObject.SetActive(true);
        Player.Step(1);
        // On start the sword is moved under the controller.
        Assert.Same(ControllerTransform.Instance.transform, fight.playerSword.transform.parent);
        Assert.False(fight.blockingHolder.activeSelf);

        // The controller is rolled 30 degrees about z, and the shield's holder takes that roll, to
        // 1 decimal.
        ControllerTransform.Instance.transform.rotation = Quaternion.Euler(0, 0, 30);
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(2);
        Assert.False(fight.playerSword.activeSelf);
        Assert.True(fight.blockingHolder.activeSelf);
        Assert.Equal(30f, fight.blockingRotationContainer.rotation.eulerAngles.z, 1);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);
        Assert.True(fight.playerSword.activeSelf);
        Assert.False(fight.blockingHolder.activeSelf);

        // The blade passes through what it strikes: solid again once the trigger leaves it.
        Collide(collider, enemy);
        Assert.False(collider.activeSelf);
        fight.playerSwordTrigger.SendMessage("OnTriggerExit", enemy.GetComponent<Collider>());
        Assert.True(collider.activeSelf);
    }

    [Fact]
    public void LocationMovementPicksUpTheCoconutPointedAtAndThrowsItOnRelease()
    {
        GameObject node, chest;
        GameObject location = BuildLocation(out node, out chest);
        GameObject coconut = Body(null, "Coconut");
        // The coconut is tagged Pickupable, sized 0.2, at z 2, between the player and the node at
        // z 5, so the node is not highlighted.
        coconut.tag = "Pickupable";
        coconut.transform.position = new Vector3(0, 1.4f, 2);
        coconut.transform.localScale = Vector3.one * 0.2f;
        location.AddComponent<LocationMovementLogic>();
        Player.Step(2);
        Assert.False(Child(node, "NodeHighlighted").activeSelf);

        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        Rigidbody body = coconut.GetComponent<Rigidbody>();
        // Once picked up, the coconut hangs from ControllerVisual with a kinematic body.
        Assert.Equal("ControllerVisual", coconut.transform.parent.name);
        Assert.True(body.isKinematic);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);
        Assert.Null(coconut.transform.parent);
        Assert.False(body.isKinematic);
        // Once released, it flies free along +z faster than 1.
        Assert.True(body.velocity.z > 1f);

        // Landed beyond the node, it is out of the pointer's way: a click on the node grabs nothing.
        coconut.transform.position = new Vector3(0, 1.4f, 20);
        // z 20 is past the node.
        Click();
        Assert.Null(coconut.transform.parent);
    }

    [Fact]
    public void AReloadedHoardKeepsItsThrowerSchedule()
    {
        // Twenty seconds of play pass before the scene is loaded again and the horde rebuilt.
        Player.Step(20 * 60);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Hoard");
        Player.Step(1);
        Hoard hoard = BuildHoard();
        Player.Step(20);
        // Twenty frames after the build the thrower is still off, and it comes on within two
        // seconds. Its 1-second schedule is counted from the rebuild, not from the 20 seconds
        // already played.
        Assert.False(hoard.thrower.gameObject.activeSelf);
        Assert.True(StepUntil(() => hoard.thrower.gameObject.activeSelf, 120));
        // Ninety frames later it has not thrown.
        Player.Step(90);
        Assert.DoesNotContain("Throw", hoard.thrower.anim.triggers);
    }

    [Fact]
    public void AnEnemyKilledInTheThirdBreakDiesWithoutAClash()
    {
        Fencing fencing = BuildFencing();
        FencingLogic logic = fencing.logic;
        // Three break windows of three parries each; the first two windows are left to close on
        // their own.
        for (int window = 0; window < 3; window++)
        {
            for (int parry = 0; parry < 3; parry++)
            {
                Assert.True(StepUntil(() => logic.parryActive.activeSelf, 240));
                GameObject zone = new[] { logic.parryA, logic.parryB, logic.parryD }.Single(z => z.activeSelf);
                SwingInto(fencing, zone);
            }
            SwingInto(fencing, logic.breakA);
            // Only in the third window is the enemy hit 99 more times.
            if (window == 2)
                for (int i = 1; i < 100; i++) fencing.sword.SendMessage("OnTriggerEnter", logic.breakB.GetComponent<Collider>());
            else
                Assert.True(StepUntil(() => !logic.breakA.activeSelf, 240));
        }
        Player.Step(60);
        // Dead is the last trigger, and the clash tutorial stays hidden.
        Assert.Equal("Dead", logic.enemyAnim.triggers.Last());
        Assert.False(logic.clashTut.activeSelf);
        Player.Step(90);
        Assert.True(logic.winScreen.activeSelf);
    }
}
