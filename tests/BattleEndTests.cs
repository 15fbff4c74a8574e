/*
 * Drives the ship view through a battle and its end. Each test builds a fresh scene with Build or
 * QuietBattle, then changes settings or calls the ship, crew, enemy and session directly. It
 * advances frames with Player.Step or StepUntil and asserts on health, fire, room state, crew
 * animation, spell state, screen mode and game-over reason. The helpers add what the built scene
 * lacks: totem prefabs fitted into a room, a sea-monster prefab, enemy cannon definitions and a
 * direct setter for spell charges. GameData.session and ShipViewGameLogic.PlayerHealth are shared,
 * and Build resets the session first, so session data meant to survive has to be written after
 * Build. Frame counts treat 60 steps as one second, as in 60 * 5 for five seconds.
 */
using System;
using System.Linq;
using shipview;
using TButt;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The ship view after the set-up: damage, fire, repair, passing out and melee; voodoo spells and
/// the sea monster; the end of a battle.
/// </summary>
public class BattleEndTests : GameTest
{
    /// <summary>
    /// The ship view as a fresh voyage enters it, with the camera rig the pointer casts from and
    /// the ship definition among the resources, where the session reads the layout.
    /// </summary>
    internal static ShipViewScene.Built Build(ShipViewScene.Setup setup = null)
    {
        // Resetting comes first, so session data written before Build is discarded and the ship
        // starts whole. The broken-rooms test relies on this when it writes room 3 before
        // building.
        GameData.session.ResetPlaythroughData(PlaythroughResetState.Reset);
        var scene = ShipViewScene.Build(setup);
        new GameObject("CameraRig").AddComponent<TBCameraRig>();
        // The scene builder's fallback definition is registered under the resource folder and the
        // SeaLion id, joined by a slash. SeaLion is also the ship whose kraken count the
        // sea-monster test reads.
        Resources.Provide(ShipViewResourceManager.pathPlayerShipInsides + "/" + TetraPlayerShipId.SeaLion, scene.builder.fallbackShipDefinition);
        return scene;
    }

    /// <summary>A battle whose enemy sleeps, so no stray cannonball changes what a test reads.</summary>
    internal static ShipViewScene.Built QuietBattle(ShipViewScene.Setup setup = null)
    {
        var scene = Build(setup);
        // This is set right after building and before any Player.Step, so the enemy gets no frame
        // to act in while awake.
        scene.enemy.isSleeping = true;
        return scene;
    }

    static CrewMember Member(ShipViewScene.Built scene, string name)
    {
        // First throws if no member has the name. The default Setup holds Cap and Pow; tests that
        // add or remove members change that list.
        return scene.crew.GetAllCrew().First(m => m.memberName == name);
    }

    /// <summary>The animation event of a swing's hitting frame, sent by the member's animator.</summary>
    static void SwingLands(CrewMember member)
    {
        // SendMessage calls ApplyDamage on the components of the object that holds
        // AnimationCallbacks. The melee test calls this itself, because two seconds of swinging
        // without it leave both healths unchanged.
        member.GetComponentInChildren<AnimationCallbacks>().SendMessage("ApplyDamage");
    }

    static GameObject Popup(ShipViewScene.Built scene, string name)
    {
        // The popups are found by path under the game logic's object, "GUI/" plus the popup name,
        // and tests read their activeSelf.
        return EvbeDex.Find.ChildByName(scene.logic.gameObject, "GUI/" + name);
    }

    /// <summary>A totem prefab named as the ship looks it up ("Voodoo" + type), with its spell.</summary>
    internal static GameObject VoodooPrefab(ShipViewScene.Built scene, Inventory.VoodooType type, Type spell)
    {
        // The name joins "Voodoo" with the enum name, so Inventory.VoodooType.SpawnSeaMonster
        // gives "VoodooSpawnSeaMonster".
        var go = Child(scene.prefabHolder, "Voodoo" + type);
        // These are empty children under fixed names, so lookups by these names on the totem find
        // an object.
        foreach (string name in new[] { "CannonActive", "CannonDestroyed1", "CannonDestroyed2", "DudeGraphicsHighlighted", "DudeGraphicsSelected", "UIOutOfCharges", "SpellActivated" }) {
            Child(go, name);
        }
        // Each meter gets a renderer with a material made from a null shader, plus a
        // ProgressMeter. After the loop this variable holds the meter of the last name,
        // GUICooldownMeter, and that one becomes the totem's cooldown meter.
        ProgressMeter cooldown = null;
        foreach (string name in new[] { "GUIReloadCannonMeter", "GUICooldownMeter" }) {
            var meter = Child(go, name);
            meter.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            cooldown = meter.AddComponent<ProgressMeter>();
        }
        go.AddComponent<BoxCollider>();
        // The spell type comes from the caller, for example typeof(SpellSpawnSeaMonster), and is
        // added before VisualVoodoo.
        go.AddComponent(spell);
        go.AddComponent<VisualVoodoo>().cooldownProgressMeter = cooldown;
        return go;
    }

    /// <summary>Turns a room into a voodoo room, as the equip picker does, and returns its totem.</summary>
    static VisualVoodoo InstallVoodoo(ShipViewScene.Built scene, int room, Inventory.VoodooType type, Type spell)
    {
        // Appending keeps totems installed earlier in the same test; the passive-spell test puts
        // two into rooms 3 and 5.
        scene.prefabs.voodooPrefabs = scene.prefabs.voodooPrefabs.Append(VoodooPrefab(scene, type, spell)).ToArray();
        // The room is changed to RoomType.Voodoo with the given totem type, the same kind of
        // change the equip picker makes in VoodooChosenOnItsTabTurnsTheCannonRoomIntoATotemRoom.
        scene.ship.ChangeRoom(room, RoomType.Voodoo, null, type);
        // Single throws unless the room now holds exactly one VoodooStation, so a room that failed
        // to turn into a totem room fails here.
        return scene.ship.rooms[room].stations.OfType<VoodooStation>().Single().GetVisualVoodoo();
    }

    internal static GameObject KrakenPrefab(ShipViewScene.Built scene)
    {
        // The prefab is named "SeaMonster" under the prefab holder; tests put it in the scene's
        // seaMonster slot.
        var go = Child(scene.prefabHolder, "SeaMonster");
        var animator = Child(go, "Model").AddComponent<Animator>();
        // The animator gets three one-second clips, named Swim, Attack and Swim2.
        animator.runtimeAnimatorController = new RuntimeAnimatorController {
            animationClips = new[] { new AnimationClip { name = "Swim", length = 1 }, new AnimationClip { name = "Attack", length = 1 }, new AnimationClip { name = "Swim2", length = 1 } }
        };
        var monster = go.AddComponent<SeaMonster>();
        monster.animator = animator;
        monster.seaMonsterShadowTransform = Child(go, "Shadow").transform;
        return go;
    }

    static string MonsterState(SeaMonster monster)
    {
        // Reads the private field myState by reflection and turns its value into text, so tests
        // compare states by name, such as "Appearing" or "Attacking". If the field is renamed,
        // GetField returns null and this call throws.
        return typeof(SeaMonster).GetField("myState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(monster).ToString();
    }

    static void SetSpellCharges(int charges)
    {
        // Reaches an absolute count by changing by the difference: holding 0 and asking for 2 adds
        // 2, while holding 3 and asking for 1 adds -2.
        GameData.session.ChangeInventoryAmount(Inventory.CargoType.SpellCharge, charges - GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge));
    }

    static CannonDefinition EnemyCannon(float fireChance)
    {
        // Each call makes a new object carrying only the definition. The chance is 1 in the fire
        // test and 0 where a hit must not start a fire.
        var definition = new GameObject("EnemyCannon").AddComponent<CannonDefinition>();
        definition.chanceToCauseFire = fireChance;
        return definition;
    }

    [Fact]
    public void EnemyHitSetsTheRoomOnFireAndTheCrewPutsItOut()
    {
        var scene = QuietBattle();
        // Nobody passes out and the room is not disabled, so the hit only costs ship health, hurts
        // Pow and starts the fire.
        scene.settings.passedOutCrewMemberChance = 0;
        scene.settings.riskOfRoomDisabledOnCannonballHit = 0;
        var pow = Member(scene, "Pow");
        var fire = scene.ship.rooms[0].visualRoom.fire;
        // Two seconds pass before the health is read, so the value compared comes after the
        // scene's first frames.
        Player.Step(120);
        float health = ShipViewGameLogic.PlayerHealth;

        // The hit lands on room 0, where Pow is, from a cannon with a fire chance of 1.
        scene.ship.HandleRoomHit(0, scene.ship.GetTransformOfRoomNumber(0), EnemyCannon(1f));

        Assert.True(ShipViewGameLogic.PlayerHealth < health);
        Assert.True(fire.IsBurning);
        Assert.True(scene.ship.IsShipBurning());
        Assert.True(pow.health < 1f);
        // StepUntil stops at the first frame the condition holds, or after the given count (300
        // frames here). The Assert after it is what fails when the count runs out.
        StepUntil(() => pow.visual.Animation == CrewAnimationState.PutOutFire, 300);
        Assert.Equal(CrewAnimationState.PutOutFire, pow.visual.Animation);
        StepUntil(() => !fire.IsBurning, 600);
        Assert.False(fire.IsBurning);
        Assert.False(scene.ship.IsShipBurning());
        // After the fire is out, room 0 is not destroyed: this fire alone did not wreck it.
        Assert.False(scene.ship.rooms[0].isDestroyed);
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void FireInAWreckedRoomSpreadsToBothNeighboursOnItsDeckOnly()
    {
        // The crew waits below, out of the fire's way.
        var setup = new ShipViewScene.Setup();
        // Rooms 4 and 5 take the two default hands, Cap and Pow.
        setup.crew[0].assignedRoom = 4;
        setup.crew[1].assignedRoom = 5;
        var scene = QuietBattle(setup);
        // A spread chance of 100 out of 100 makes the spread certain in this test.
        scene.settings.FireSpreadChange0To100 = 100;
        // Room 1 is wrecked before the fire starts, so the spread checked here comes from a
        // wrecked room.
        scene.ship.CannonballDestroyRoom(1);
        scene.ship.StartFireInRoom(1, 1f);

        // One second in, the fire has not reached room 0. The next wait is the full fireSpreadtime
        // in frames, so 3 seconds would give 180.
        Player.Step(60);
        Assert.False(scene.ship.rooms[0].visualRoom.fire.IsBurning);
        Player.Step((int)(scene.settings.fireSpreadtime * 60));
        // Room 0 is the leftmost room of the deck and is reached as well as room 2.
        Assert.True(scene.ship.rooms[0].visualRoom.fire.IsBurning);
        Assert.True(scene.ship.rooms[2].visualRoom.fire.IsBurning);
        // Room 3 must stay unburnt, since the spread is limited to the neighbours on the wrecked
        // room's deck.
        Assert.False(scene.ship.rooms[3].visualRoom.fire.IsBurning);
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void BrokenRoomCostsHealthOnceAndRepairGivesItBack()
    {
        // Left broken by an earlier voyage; a new voyage starts whole.
        GameData.session.SetBrokenRooms(new System.Collections.Generic.List<int> { 3 });
        var scene = QuietBattle();
        var pow = Member(scene, "Pow");
        var cannon = scene.ship.rooms[0].stations.OfType<CannonStation>().First();
        Player.Step(60);
        float health = ShipViewGameLogic.PlayerHealth;

        // Two hits on the same room cost only one roomBreaksDamage. With health h and damage d the
        // expected value is h - d, not h - 2d, compared to 4 decimal places.
        scene.ship.CannonballDestroyRoom(0);
        scene.ship.CannonballDestroyRoom(0);

        Assert.Equal(health - scene.settings.roomBreaksDamage, ShipViewGameLogic.PlayerHealth, 4);
        Assert.True(cannon.IsDestroyed);
        // Wrecking swaps which deck variation is active, destroyed on and intact off; the repair
        // swaps them back.
        var look = scene.ship.rooms[0].visualRoom;
        Assert.True(look.variationOnDeckDestroyed.activeSelf);
        Assert.False(look.variationOnDeck.activeSelf);
        // Only room 0 is reported, so the room 3 written before Build is gone.
        Assert.Equal(new[] { 0 }, scene.ship.GetBrokenRooms());
        StepUntil(() => pow.visual.Animation == CrewAnimationState.Repair, 300);
        Assert.Equal(CrewAnimationState.Repair, pow.visual.Animation);
        // Pow gets up to twelve seconds to finish. Afterwards the room health is exactly 1 and the
        // break's damage has been returned.
        StepUntil(() => !scene.ship.rooms[0].isDestroyed, 60 * 12);
        Assert.Equal(1f, scene.ship.rooms[0].health);
        Assert.False(cannon.IsDestroyed);
        Assert.True(look.variationOnDeck.activeSelf);
        Assert.False(look.variationOnDeckDestroyed.activeSelf);
        Assert.Empty(scene.ship.GetBrokenRooms());
        Assert.Equal(health, ShipViewGameLogic.PlayerHealth, 4);
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void OnlyABreakCostsHealthAndOnlyItsRepairGivesItBack()
    {
        var scene = QuietBattle();
        Player.Step(60);
        float health = ShipViewGameLogic.PlayerHealth;

        // A broken room that burns out or is hit again while under repair is still the one break.
        scene.ship.CannonballDestroyRoom(0);
        // Every call here acts on room 0 while it is still broken. After all five calls the health
        // is still one roomBreaksDamage below the start.
        scene.ship.RepairRoom(0, 0.2f);
        scene.ship.ApplyDamageToRoom(0, 0.5f);
        scene.ship.RepairRoom(0, 0.2f);
        scene.ship.CannonballDestroyRoom(0);
        Assert.Equal(health - scene.settings.roomBreaksDamage, ShipViewGameLogic.PlayerHealth, 4);

        // A room that burns a little and is mended never broke, so it gives nothing back.
        scene.ship.ApplyDamageToRoom(1, 0.5f);
        scene.ship.RepairRoom(1, 1f);
        Assert.Equal(health - scene.settings.roomBreaksDamage, ShipViewGameLogic.PlayerHealth, 4);
        // Finishing the repair of room 0 returns the single break and brings the health back to
        // the start.
        scene.ship.RepairRoom(0, 1f);
        Assert.Equal(health, ShipViewGameLogic.PlayerHealth, 4);
    }

    [Fact]
    public void PassedOutMemberIsWokenByAShipmateOrSleepsItOff()
    {
        var scene = QuietBattle();
        // The chance is 1 here, yet the test also calls PassOut itself below, so the faint does
        // not depend on the roll.
        scene.settings.passedOutCrewMemberChance = 1;
        scene.settings.riskOfRoomDisabledOnCannonballHit = 0;
        var pow = Member(scene, "Pow");
        var cap = Member(scene, "Cap");
        Player.Step(60);

        // The hit has a fire chance of 0, so no fire burns while the faint is watched.
        scene.ship.HandleRoomHit(0, scene.ship.GetTransformOfRoomNumber(0), EnemyCannon(0f));
        pow.PassOut();
        Assert.True(pow.IsPassedOut);
        Assert.Equal(CrewAnimationState.PassedOutFall, pow.visual.Animation);
        // Alone in the room he lies there.
        Player.Step(60 * 5);
        Assert.True(pow.IsPassedOut);

        // Assigning Cap to room 0 sends him to Pow. The revive shows as Cap's PassedOutRevive
        // animation and clears Pow's wakeUpStation.
        scene.crew.Assign(cap, 0);
        StepUntil(() => !pow.IsPassedOut, 60 * 10);
        Assert.False(pow.IsPassedOut);
        Assert.Equal(CrewAnimationState.PassedOutRevive, cap.visual.Animation);
        Assert.Null(pow.wakeUpStation);

        // Without help the faint lasts its full time.
        scene.settings.passedOutCrewMemberDuration = 2;
        cap.PassOut();
        Assert.True(cap.IsPassedOut);
        Player.Step(60 * 2 + 2);
        Assert.False(cap.IsPassedOut);
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void MeleeDamageLandsOnlyOnTheSwingsHittingFrame()
    {
        var scene = QuietBattle();
        var pow = Member(scene, "Pow");
        scene.crew.SpawnIntruder(1, 0, CrewMember.typeBerserk, false);
        var intruder = scene.crew.GetIntruders()[0];
        float intruderHealth = intruder.health;
        // Waits up to ten seconds for Pow to start fighting the berserk intruder.
        StepUntil(() => pow.visual.Animation == CrewAnimationState.Swashbuckling1, 600);

        // Swinging alone hurts nobody.
        Player.Step(120);
        Assert.Equal(1f, pow.health);
        Assert.Equal(intruderHealth, intruder.health);

        // Each round lands one blow from Pow and one from the intruder, then waits 36 frames. At
        // most 20 rounds run, and the loop stops as soon as the intruder is dead.
        for (int i = 0; i < 20 && !intruder.IsDead; i++) {
            SwingLands(pow);
            SwingLands(intruder);
            Player.Step(36);
        }
        Assert.True(intruder.IsDead);
        Assert.True(pow.health < 1f);
        // The kill is credited to Pow.
        Assert.Equal(1, pow.killCount);
        // Waits until the crew allows new intruders, then checks that none are left aboard.
        StepUntil(() => scene.crew.CanSpawnIntruders(), 300);
        Assert.False(scene.crew.HasIntrudersOnBoard());
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void ChargedSeaMonsterTotemSummonsTheKrakenThatRamsTheEnemy()
    {
        var scene = QuietBattle();
        scene.prefabs.seaMonster = KrakenPrefab(scene);
        // The four timings are shortened so the summon, the attack and the return fit inside the
        // 10-second waits below.
        scene.settings.spellSeaMonsterDuration = 2;
        scene.settings.spellSeaMonsterAppearTime = 1;
        scene.settings.spellSeaMonsterComeBackTime = 1;
        scene.settings.spellSeaMonsterDisappearTime = 1;
        var totem = InstallVoodoo(scene, 0, Inventory.VoodooType.SpawnSeaMonster, typeof(SpellSpawnSeaMonster));
        SetSpellCharges(2);
        Player.Step(2);
        float enemyHealth = scene.enemy.GetHealth();
        // The count is kept per ship; the summon must raise the SeaLion's count by one.
        int summoned = GameData.session.ShipUnlockData.numKrakenSummoned[TetraPlayerShipId.SeaLion];

        PointAt(totem.gameObject);
        // The hold lasts the charge time in frames plus 5, so a 2-second charge gives 125 frames.
        Hold((int)(60 * scene.settings.spellSeaMonsterChargeTime) + 5);

        Assert.True(totem.spell.IsSpellActive());
        // Firing spends one of the two charges.
        Assert.Equal(1, GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge));
        // Two more frames pass before the monster is looked for, and by then it is in the
        // Appearing state.
        Player.Step(2);
        var monster = UnityEngine.Object.FindObjectOfType<SeaMonster>();
        Assert.Equal("Appearing", MonsterState(monster));
        Assert.Equal(summoned + 1, GameData.session.ShipUnlockData.numKrakenSummoned[TetraPlayerShipId.SeaLion]);
        StepUntil(() => MonsterState(monster) == "Attacking", 60 * 10);
        StepUntil(() => scene.enemy.GetHealth() < enemyHealth, 60 * 10);
        // The enemy's first health drop is exactly spellSeaMonsterHitDamage, to 4 decimal places.
        Assert.Equal(enemyHealth - scene.settings.spellSeaMonsterHitDamage, scene.enemy.GetHealth(), 4);
        StepUntil(() => !totem.spell.IsSpellActive(), 60 * 10);
        Assert.False(totem.spell.IsSpellActive());
        // When the spell ends, the monster's object is deactivated and the same reference can
        // still be read.
        Assert.False(monster.gameObject.activeSelf);
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void TotemFiresOnlyWhenHeldFullyWithChargesLeftAndCooledDown()
    {
        var scene = QuietBattle();
        scene.prefabs.seaMonster = KrakenPrefab(scene);
        var totem = InstallVoodoo(scene, 0, Inventory.VoodooType.SpawnSeaMonster, typeof(SpellSpawnSeaMonster));
        SetSpellCharges(2);
        // The charge time in frames plus a 5-frame margin.
        int full = (int)(60 * scene.settings.spellSeaMonsterChargeTime) + 5;
        PointAt(totem.gameObject);

        // Let go too early: the charge is dropped.
        Hold(full / 2);
        // The two halves add up to at most full; with full = 125 they give 62 + 62 = 124. Letting
        // go between them drops what was built, so nothing fires.
        Hold(full / 2);
        Assert.False(totem.spell.IsSpellActive());
        // No charge was spent.
        Assert.Equal(2, GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge));

        Hold(full);
        Assert.True(totem.spell.IsSpellActive());
        Assert.Equal(1, GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge));
        // Still cooling down: holding again spends nothing.
        Hold(full);
        Assert.Equal(1, GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge));

        // No charges left: past the cooldown, a full hold does nothing either.
        GameData.session.ChangeInventoryAmount(Inventory.CargoType.SpellCharge, -1);
        // Waits past the cooldown, so only the empty hold of charges can stop the next hold.
        Player.Step((int)(60 * scene.settings.spellSeaMonsterCooldown) + 5);
        Hold(full);
        // The count stays at 0 rather than going negative.
        Assert.Equal(0, GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge));
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void ShieldTotemTakesItsNumberOfHitsEachTimeItIsRaised()
    {
        var scene = QuietBattle();
        var totem = InstallVoodoo(scene, 0, Inventory.VoodooType.PlayerShipShield, typeof(SpellPlayerShipShield));
        // The shield coordinator is read as a singleton once the totem is installed.
        var shield = SpellPlayerShipShieldCoordinator.Instance;
        SetSpellCharges(2);
        int full = (int)(60 * scene.settings.spellPlayerShipShieldChargeTime) + 5;
        PointAt(totem.gameObject);

        // Two raisings, one charge each, from the two charges set above.
        for (int raised = 0; raised < 2; raised++) {
            Hold(full);
            // One more frame after the hold before the shield is up.
            Player.Step(1);
            Assert.True(shield.HasShieldAlready());
            // The enemy's balls that strike the shield; the one after the last it holds breaks it.
            for (int hit = 0; hit < scene.settings.spellPlayerShipShieldAmountOfHits; hit++) {
                Assert.True(shield.HitShield());
            }
            Assert.False(shield.HitShield());
            Assert.False(totem.spell.IsSpellActive());
            // After the cooldown the shield is gone, and the next round can raise it again.
            Player.Step((int)(60 * scene.settings.spellPlayerShipShieldCooldown) + 5);
            Assert.False(shield.HasShieldAlready());
        }
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void RainTotemPutsOutFiresForTheRainsOwnDuration()
    {
        // The crew waits below, away from the burning deck.
        var setup = new ShipViewScene.Setup();
        setup.crew[0].assignedRoom = 4;
        setup.crew[1].assignedRoom = 5;
        var scene = QuietBattle(setup);
        // The rain prefab is a holder with a child, also named Rain, that carries a
        // ParticleSystem.
        var rain = Child(scene.prefabHolder, "Rain");
        Child(rain, "Rain").AddComponent<ParticleSystem>();
        scene.prefabs.rain = rain;
        scene.settings.spellRainSaverDuration = 3;
        scene.settings.spellGasCloudGasDuration = 60;
        // The totem goes into room 3, apart from the burning room 1.
        var totem = InstallVoodoo(scene, 3, Inventory.VoodooType.RainSaver, typeof(SpellExtinguishFire));
        SetSpellCharges(1);
        var fire = scene.ship.rooms[1].visualRoom.fire;
        scene.ship.StartFireInRoom(1, 0.15f);

        PointAt(totem.gameObject);
        Hold((int)(60 * scene.settings.spellRainSaverChargeTime) + 5);
        Assert.True(totem.spell.IsSpellActive());
        // Two seconds of the three-second rain put the fire out. Two more seconds pass its end,
        // and the spell is over.
        Player.Step(60 * 2);
        Assert.False(fire.IsBurning);
        Player.Step(60 * 2);
        Assert.False(totem.spell.IsSpellActive());
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void PassiveSpellsLastWhileTheirRoomStandsAndEndWithIt()
    {
        var scene = QuietBattle();
        // The two materials are told apart by name: Gold must be on Pow while the damage totem
        // works, and Normal after.
        scene.prefabs.goldSkinOnCrew = new Material((Shader)null) { name = "Gold" };
        scene.prefabs.normalSkinOnCrew = new Material((Shader)null) { name = "Normal" };
        var skin = InstallVoodoo(scene, 3, Inventory.VoodooType.CrewDamageMultiplier, typeof(SpellPassiveWithCoordinator));
        var speed = InstallVoodoo(scene, 5, Inventory.VoodooType.CrewMovementSpeed, typeof(SpellPassiveWithCoordinator));
        var pow = Member(scene, "Pow");
        var mesh = pow.GetComponentInChildren<MeshRenderer>();
        // Two frames with no hold are enough, since passive spells start on their own once their
        // rooms are fitted.
        Player.Step(2);

        Assert.True(skin.spell.IsSpellActive());
        // Pow gets the first entry of each settings array.
        Assert.Equal(scene.settings.spellCrewDamageMultiplier[0], pow.damageMultiplier);
        Assert.Equal("Gold", mesh.material.name);
        Assert.Equal(scene.settings.spellCrewMovementSpeed[0], pow.moveSpeedMultiplier);
        Assert.True(pow.fastBySpell);

        // Wrecking rooms 3 and 5 ends both spells, and the multipliers drop back to 1.
        scene.ship.CannonballDestroyRoom(3);
        scene.ship.CannonballDestroyRoom(5);
        Player.Step(2);

        Assert.False(skin.spell.IsSpellActive());
        Assert.False(speed.spell.IsSpellActive());
        Assert.Equal(1f, pow.damageMultiplier);
        Assert.Equal("Normal", mesh.material.name);
        Assert.Equal(1f, pow.moveSpeedMultiplier);
        Assert.False(pow.fastBySpell);
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void SinkingTheEnemyWinsAndOpensManagement()
    {
        // Build, not QuietBattle: the enemy is awake here, but it is sunk before any frame is
        // stepped.
        var scene = Build();
        var encounter = GameData.session.EncounterQueue.Peek();

        // The damage equals the enemy's full health. Passing false keeps WithKraken out of the
        // outcome; the Orlogg test passes true.
        scene.enemy.ApplyDamage(scene.enemy.GetHealth(), false);

        Assert.True(ShipViewMode.IsInBattleCleanUp());
        Assert.Equal(BattleOutcome.PlayerVictory, encounter.battleOutcome);
        // The win popup stays hidden during clean-up.
        Assert.False(Popup(scene, "GuiBattleWonSimple").activeSelf);
        // Eight seconds and 10 frames cover the clean-up before management opens.
        Player.Step(60 * 8 + 10);
        Assert.True(ShipViewMode.IsInManagement());
        Assert.True(Popup(scene, "GuiBattleWonSimple").activeSelf);
        Assert.False(Popup(scene, "GuiBattleWonRenard").activeSelf);
        // The enemy instance is gone, and room 0's cog is shown for fitting.
        Assert.Null(EnemyShip.GetInstance());
        Assert.True(scene.ship.GetCogButton(0).activeSelf);
        // The encounter is still at the head of the queue after the win.
        Assert.Same(encounter, GameData.session.EncounterQueue.Peek());
        // No game-over reason is recorded for an ordinary win.
        Assert.Equal(PlaythroughGameOverReason.None, GameData.session.GameOverReason);
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void VictoryWaitsUntilTheLastFireIsOut()
    {
        var setup = new ShipViewScene.Setup();
        // Pow is sent to room 5, away from room 0's fire.
        setup.crew[1].assignedRoom = 5;
        var scene = Build(setup);
        scene.ship.StartFireInRoom(0, 0.5f);

        scene.enemy.ApplyDamage(scene.enemy.GetHealth(), false);
        // Nine seconds is more than the 8 seconds and 10 frames a plain win needs, yet the scene
        // stays in clean-up while room 0 burns.
        Player.Step(60 * 9);
        Assert.True(ShipViewMode.IsInBattleCleanUp());
        Assert.False(Popup(scene, "GuiBattleWonSimple").activeSelf);

        // Sending Pow back to room 0 lets the fire be put out.
        scene.crew.Assign(Member(scene, "Pow"), 0);
        StepUntil(() => !scene.ship.IsShipBurning(), 60 * 20);
        // One frame after the last fire is out, management opens.
        Player.Step(1);
        Assert.True(ShipViewMode.IsInManagement());
        Assert.True(Popup(scene, "GuiBattleWonSimple").activeSelf);
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void OrloggSunkByTheKrakenEndsTheVoyage()
    {
        var scene = Build();
        // The loading screen and controller pointer that every VR scene holds; scene changes fade through it.
        BuildCommonScene(withCamera: false);
        var encounter = GameData.session.EncounterQueue.Peek();
        // Marking the encounter as an Orlogg battle is what adds the Orlogg flag below.
        encounter.encounterType = EncounterType.Orlogg;

        scene.enemy.ApplyDamage(scene.enemy.GetHealth(), true);

        // Three flags are combined: a player win, against Orlogg, with the kraken.
        Assert.Equal(BattleOutcome.PlayerVictory | BattleOutcome.Orlogg | BattleOutcome.WithKraken, encounter.battleOutcome);
        Assert.Equal(PlaythroughGameOverReason.WinOrloggDefeatedWithKraken, GameData.session.GameOverReason);
        Player.Step(60 * 8 + 10);
        // This win does not open management. The Renard popup shows instead, and within seven more
        // seconds the game moves on to ShipSelect.
        Assert.False(ShipViewMode.IsInManagement());
        Assert.True(Popup(scene, "GuiBattleWonRenard").activeSelf);
        Assert.False(Popup(scene, "GuiBattleWonSimple").activeSelf);
        Assert.Same(encounter, GameData.session.EncounterQueue.Peek());
        StepUntil(() => SceneManager.GetActiveScene().name == "ShipSelect", 60 * 7);
        Assert.Equal("ShipSelect", SceneManager.GetActiveScene().name);
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void SunkShipMaroonsThePlayerOnceAndReturnsToShipSelection()
    {
        var scene = Build();
        BuildCommonScene(withCamera: false);
        var cannon = EnemyCannon(0f);
        // fromEnemyDamage of 100 goes far past the ship's health, which ends at exactly 0.
        cannon.fromEnemyDamage = 100;

        scene.ship.HandleRoomHit(4, scene.ship.GetTransformOfRoomNumber(4), cannon);

        Assert.Equal(0f, ShipViewGameLogic.PlayerHealth);
        Assert.True(ShipViewMode.IsInGameOver());
        Assert.Equal(PlaythroughGameOverReason.LoseShipDestroyed, GameData.session.GameOverReason);
        // The AI wins the encounter at the head of the queue.
        Assert.Equal(BattleOutcome.AiVictory, GameData.session.EncounterQueue.Peek().battleOutcome);
        var marooned = Popup(scene, "GuiMarooned");
        Assert.True(marooned.activeSelf);
        // A later loss in the same battle changes nothing.
        scene.logic.OnPlayerLost(PlaythroughGameOverReason.LoseCaptainDied);
        Assert.Equal(PlaythroughGameOverReason.LoseShipDestroyed, GameData.session.GameOverReason);
        // From the marooned screen the game returns to ShipSelect within five seconds.
        StepUntil(() => SceneManager.GetActiveScene().name == "ShipSelect", 60 * 5);
        Assert.Equal("ShipSelect", SceneManager.GetActiveScene().name);
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void CaptainsDeathLosesTheBattleAndTheDeadLeaveTheRoster()
    {
        var setup = new ShipViewScene.Setup();
        // A third hand, Mate, is placed in room 5 at full health, so Pow's death does not leave
        // the captain alone.
        setup.crew.Add(new CrewMemberData { templateID = "powderMonkey", name = "Mate", assignedRoom = 5, health = 1f });
        var scene = QuietBattle(setup);
        var marooned = Popup(scene, "GuiMarooned").GetComponent<GuiPopup>();
        // The marooned popup is given a text object, and the game-over reason is written into it.
        marooned.description = Child(marooned.gameObject, "Text").AddComponent<TextMeshProUGUI>();

        // Damage 2 against a full health of 1 kills Pow. Two seconds and 10 frames later he is off
        // the roster and the game goes on.
        Member(scene, "Pow").ApplyDamage(2);
        Player.Step(60 * 2 + 10);
        Assert.False(ShipViewMode.IsInGameOver());
        // The roster keeps setup order, Cap, Pow, Mate, with Pow taken out.
        Assert.Equal(new[] { "Cap", "Mate" }, GameData.session.CrewMemberData.Select(c => c.name));

        Member(scene, "Cap").ApplyDamage(2);
        Player.Step(60 * 2 + 10);
        Assert.True(ShipViewMode.IsInGameOver());
        Assert.Equal(PlaythroughGameOverReason.LoseCaptainDied, GameData.session.GameOverReason);
        Assert.Equal("YOUR CAPTAIN DIED", marooned.description.text);
        // The dead captain leaves the roster too, leaving only Mate.
        Assert.Equal(new[] { "Mate" }, GameData.session.CrewMemberData.Select(c => c.name));
        Assert.Empty(scene.errors);
    }

    [Fact]
    public void LosingTheLastHandCountsAsNoCrewLeftBeforeTheCaptain()
    {
        var setup = new ShipViewScene.Setup();
        // Removing index 1, Pow, leaves Cap as the only hand.
        setup.crew.RemoveAt(1);
        var scene = QuietBattle(setup);

        Member(scene, "Cap").ApplyDamage(2);
        Player.Step(60 * 2 + 10);

        Assert.True(ShipViewMode.IsInGameOver());
        // With the captain as the last hand, the reason recorded is LoseNoCrewLeft, not
        // LoseCaptainDied.
        Assert.Equal(PlaythroughGameOverReason.LoseNoCrewLeft, GameData.session.GameOverReason);
        Assert.True(Popup(scene, "GuiMarooned").activeSelf);
        Assert.Empty(GameData.session.CrewMemberData);
        Assert.Empty(scene.errors);
    }
}
