/*
 * Builds a cabin scene by hand and drives the narrative player through it, frame by frame.
 * BuildCabin must run first in each test: it starts a playthrough, fills the line table from the
 * narratives shipped under Resources, adds three speaking crew members and the narrative object,
 * and sets the player, data and crew fields that the tests read. Clips and mouth data are supplied
 * per line with ProvideAudio; lines without them have no art. Time passes through Seconds, and the
 * results are read from subtitles, animator triggers, audio sources, the history buffer and the
 * recorded log.
 */
using System.Collections.Generic;
using System.Linq;
using narrative.engine;
using TetraUi;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Narrative, speech and subtitles: the narrative object of a cabin scene, the crew members that
/// speak, and the line table that the scene holds for the narratives shipped under Resources.
/// </summary>
public class NarrativeTests : GameTest
{
    /// <summary>
    /// Recording starts in the constructor, so it covers the whole test, including BuildCabin.
    /// Entries read "Type: message", so the tests find errors and exceptions by their prefix.
    /// </summary>
    private readonly List<string> log;
    /// <summary>
    /// Set by BuildCabin; null in a test that has not called it.
    /// </summary>
    private NarrativeEnginePlayer player;
    private NarrativeEnginePlayerData data;
    /// <summary>
    /// Keyed by character id; adding a second member with the same id replaces the first entry.
    /// </summary>
    private readonly Dictionary<string, SpeechPlayback> crew = new Dictionary<string, SpeechPlayback>();

    public NarrativeTests()
    {
        log = RecordLog();
    }

    private static NarrativeEngineData Narrative(string id)
    {
        // The id is the asset's name under Narratives: "NoShip_Crates" loads
        // "Narratives/NoShip_Crates".
        return Resources.Load<NarrativeEngineData>("Narratives/" + id);
    }

    /// <summary>
    /// The line table as the spreadsheet import fills it: every line of the shipped narratives,
    /// spoken by the character its id starts with; the scene holds it sorted by id.
    /// </summary>
    private static void AddLineDefinitions()
    {
        // The character is the text before the first slash: "Kregar/NoShip_Crates_1" gives
        // "Kregar", and an id without a slash is its own character. The ordinal sort keeps the
        // order independent of the machine's culture.
        var lines = Resources.LoadAll<NarrativeEngineData>("Narratives")
            .SelectMany(n => n.speechNodes).SelectMany(s => s.lines)
            .Select(l => new LineDefinitions.Line { id = l.audio, character = l.audio.Split('/')[0] })
            .OrderBy(l => l.id, System.StringComparer.Ordinal).ToArray();
        var go = new GameObject("LineDefinitions");
        go.AddComponent<LineDefinitions>().lines = lines;
    }

    private SpeechPlayback AddCrewMember(string characterId, Vector3 position)
    {
        var go = new GameObject(characterId);
        // Built inactive. A SpeechPlayback or JawAnimator added to an active object with no audio
        // source or jaw switches itself off and logs an error (see the missing-art test).
        // Activation at the end comes only after those fields are filled.
        go.SetActive(false);
        go.transform.position = position;
        // The collider gives the pointer's physics raycaster something to hit; the click test
        // places its pointer at x = -1, in line with BigBob at (-1, 0, 3).
        go.AddComponent<BoxCollider>();
        var speech = go.AddComponent<SpeechPlayback>();
        speech.characterId = characterId;
        speech.audioSource = go.AddComponent<AudioSource>();
        speech.animator = go.AddComponent<Animator>();
        var jaw = go.AddComponent<JawAnimator>();
        jaw.jawJoint = new GameObject("Jaw").transform;
        jaw.jawJoint.SetParent(go.transform);

        // Each member owns its subtitle child, so a subtitle can be checked per speaker.
        var subtitle = new GameObject("Subtitle");
        subtitle.transform.SetParent(go.transform);
        subtitle.AddComponent<GuiController>();
        subtitle.AddComponent<TetraSubtitlePlayback>().subtitle = subtitle.AddComponent<TextMeshProUGUI>();
        go.SetActive(true);
        crew[characterId] = speech;
        return speech;
    }

    /// <summary>
    /// The cabin's narrative object with its three crew members.
    /// </summary>
    private GameObject BuildCabin()
    {
        GameData.session.InitPlaythroughData();
        AddLineDefinitions();
        AddCrewMember("BigBob", new Vector3(-1, 0, 3));
        AddCrewMember("HawkEye", new Vector3(0, 0, 3));
        AddCrewMember("Kregar", new Vector3(1, 0, 3));

        var go = new GameObject("Narrative");
        // Inactive until the trigger handler has all three animators, so its set-up runs with them
        // in place.
        go.SetActive(false);
        data = go.AddComponent<NarrativeEnginePlayerData>();
        player = go.AddComponent<NarrativeEnginePlayer>();
        var triggers = go.AddComponent<TetraNarrativeTriggerHandler>();
        triggers.BigBobAnimator = crew["BigBob"].animator;
        triggers.HawkEyeAnimator = crew["HawkEye"].animator;
        triggers.KregarAnimator = crew["Kregar"].animator;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Placeholder art for a line: a clip of the given length and mouth data at full loudness.
    /// </summary>
    private static void ProvideAudio(string lineId, float length)
    {
        // Lengths are in seconds. The tests' timings rest on them together with the speech's
        // predelay.
        Resources.Provide(LineDefinitions.BASE_PATH_AUDIO + lineId, new AudioClip { length = length });
        Resources.Provide(LineDefinitions.BASE_PATH_ANIMATION + lineId + "_Mouth", new TextAsset(new string('\x7f', 240)));
    }

    private static TextMeshProUGUI Subtitle(SpeechPlayback speaker)
    {
        // The true argument includes inactive objects; the subtitle object is switched off between
        // lines and must still be found to check activeSelf.
        return speaker.GetComponentInChildren<TextMeshProUGUI>(true);
    }

    private static void Seconds(float seconds)
    {
        // Counts 60 frames a second and rounds a part frame up: 0.5 s is 30 frames.
        Player.Step(Mathf.CeilToInt(seconds * 60));
    }

    [Fact]
    public void EncounterNarrativeSpeaksWithSubtitleJawAndAnimatorCue()
    {
        BuildCabin();
        ProvideAudio("Kregar/NoShip_Crates_1", 1f);
        var kregar = crew["Kregar"];
        // A frame before Start lets the new objects run their own start-up first.
        Player.Step();

        player.Start("NoShip_Crates");
        Player.Step();
        Assert.True(player.IsPlaying);
        Assert.Equal("NoShip_Crates", player.CurrentNarrative.id);
        Assert.Equal("Crates in the water! Could be supplies.", Subtitle(kregar).text);
        Assert.True(Subtitle(kregar).gameObject.activeSelf);
        Assert.False(Subtitle(crew["HawkEye"]).gameObject.activeSelf);
        Assert.True(kregar.IsSpeaking);

        // The checks fall 0.25 s, 1.05 s and 1.55 s after the start: the cue fires within the
        // line, the line and narrative are over once the 1 s clip has run, and the voice is heard
        // after the predelay.
        Seconds(0.25f);
        Assert.Contains("KregarGlanceAtPlayerOneOff", kregar.animator.triggers);

        // The line ends with its clip; the voice starts after its 1.5 s predelay.
        Seconds(0.8f);
        Assert.False(player.IsPlaying);
        Assert.False(Subtitle(kregar).gameObject.activeSelf);
        Seconds(0.5f);
        Assert.True(kregar.audioSource.isPlaying);
        // Mouth data at full loudness opens the jaw to 30 degrees, compared to two decimal places.
        Assert.Equal(30f, kregar.GetComponent<JawAnimator>().jawJoint.localRotation.eulerAngles.x, 2);
        Assert.Contains(data.narrativeHistoryBuffer, n => n.id == "NoShip_Crates");
    }

    [Fact]
    public void MissingNarrativeLineArtOrFieldIsLoggedAndSkipped()
    {
        BuildCabin();
        // A speaker whose audio source and jaw the scene did not set is switched off.
        var joe = new GameObject("Joe");
        var joeSpeech = joe.AddComponent<SpeechPlayback>();
        var joeJaw = joe.AddComponent<JawAnimator>();
        Assert.False(joeSpeech.enabled);
        Assert.False(joeJaw.enabled);
        Assert.Contains(log, l => l.StartsWith("Error") && l.Contains("\"audioSource\" is not set"));
        Player.Step();

        player.Start("NoSuchNarrative");
        // An unknown id and an empty id are each logged with their own message, and neither starts
        // playback.
        player.Start("");
        Assert.False(player.IsPlaying);
        Assert.Contains(log, l => l.StartsWith("Error") && l.Contains("couldnt find narrative 'NoSuchNarrative'"));
        Assert.Contains(log, l => l.StartsWith("Error") && l.Contains("narrative id is null/empty"));

        // No clip shipped: the line is not said, only its cue fires, and the narrative goes on.
        player.Start("Idle_Chatter_1");
        Seconds(0.6f);
        Assert.False(Subtitle(crew["HawkEye"]).gameObject.activeSelf);
        Assert.Contains("HawkEyeTalkToPlayerOneOff", crew["HawkEye"].animator.triggers);
        Assert.Contains("KregarGlanceAtPlayerOneOff", crew["Kregar"].animator.triggers);
        Assert.False(player.IsPlaying);

        // A line that the line table does not know goes to the audio plug-in by its name.
        var narrative = Narrative("NoShip_Fish");
        // With the first line's audio replaced by a name absent from the line table, the line goes
        // to the audio plug-in, whose call is logged.
        narrative.speechNodes[0].lines[0].audio = "SeagullCry";
        player.Start(narrative);
        Assert.Contains(log, l => l.Contains("PlaySound 'SeagullCry'"));
    }

    [Fact]
    public void EveryNarrativeStartedByIdIsShippedWithItsSubtitles()
    {
        BuildCabin();
        // Gathers the ids that encounters and player ships start narratives by, dropping empty
        // ones and duplicates; each must be a key of the scene's narrative map.
        var ids = GameParameters.EncounterData.encounters.Select(e => e.narrativeEntry)
            .Concat(GameData.PlayerShips.Values.Select(s => s.firstTimeSpecialNarrativeId))
            .Where(id => !string.IsNullOrEmpty(id)).Distinct().ToList();
        Assert.DoesNotContain(ids, id => !data.narrativesMap.ContainsKey(id));

        string text;
        var lines = data.narrativesMap.Values.SelectMany(n => n.speechNodes).SelectMany(s => s.lines).ToList();
        // The locale key is the audio path after its last slash: "Kregar/NoShip_Crates_1" gives
        // "NoShip_Crates_1". A path without a slash gives -1 + 1 = 0, so the whole path is the
        // key.
        Assert.DoesNotContain(lines, l => !EvbeDex.Locale.Instance.TryGetString(l.audio.Substring(l.audio.LastIndexOf('/') + 1), out text));
    }

    [Fact]
    public void IdleChatterStartsAfterSilenceAndPrefersTheLeastRecentlyPlayed()
    {
        var go = BuildCabin();
        data.narrativeIdle = new List<NarrativeEngineData> { Narrative("Idle_Chatter_1"), Narrative("Idle_Chatter_2") };
        data.narrativeLowFood = new List<NarrativeEngineData> { Narrative("Idle_LowFood") };
        var idle = go.AddComponent<NarrativeEnginePlayerIdle>();
        // With 0.5 s of silence needed, nothing plays at 0.45 s and chatter has begun by 0.55 s.
        idle.awkardSilenceDuration = 0.5f;
        Player.Step();

        Seconds(0.45f);
        Assert.False(player.IsPlaying);
        Seconds(0.1f);
        Assert.True(idle.IsPlaying);
        Assert.StartsWith("Idle_Chatter_", player.CurrentNarrative.id);
        string first = player.CurrentNarrative.id;
        // Stopping the idle narrative also stops the player, and the silence count starts again.
        idle.StopIdleNarrative();
        Assert.False(player.IsPlaying);

        // The other chatter follows; then, with both played, low food wins as it has not been.
        Seconds(0.6f);
        Assert.True(player.IsPlaying);
        Assert.NotEqual(first, player.CurrentNarrative.id);
        // Food at zero lets the low-food list compete. Both chatter narratives have played by now,
        // so the one never played is picked.
        GameData.session.SetInventoryAmount(Inventory.CargoType.Food, 0);
        Seconds(1.2f);
        Assert.Equal("Idle_LowFood", player.CurrentNarrative.id);
    }

    [Fact]
    public void ClickingACrewMemberPlaysTheirLineAndAgainSilencesThem()
    {
        var go = BuildCabin();
        data.narrativeIdleBigBob = Narrative("Crew_BigBob_Idle");
        data.narrativeLowAmmoBigBob = Narrative("Crew_BigBob_LowAmmo");
        ProvideAudio("BigBob/Crew_BigBob_Idle_1", 2f);
        ProvideAudio("BigBob/Crew_BigBob_LowAmmo_1", 2f);
        // The cabin logic sits beside it, not started: the click only asks it whether gameplay is
        // on (its OnDestroy then logs a null reference at teardown).
        go.AddComponent<CaptainsCabinLogic>().enabled = false;
        var pointer = new GameObject("Pointer");
        pointer.transform.position = new Vector3(-1, 0, 0);
        go.AddComponent<NarrativeEngineCharacterInteraction>().controllerRaycaster = pointer.AddComponent<GvrPointerPhysicsRaycaster>();
        Player.Step();

        // Click without a target only presses and releases the button; what is hit comes from the
        // raycaster on the pointer object.
        Click();
        Assert.Equal("Crew_BigBob_Idle", player.CurrentNarrative.id);
        Assert.True(crew["BigBob"].IsSpeaking);
        // A second click on the member who is speaking silences him rather than starting a new
        // line.
        Click();
        Assert.False(crew["BigBob"].IsSpeaking);

        // Low ammo now competes, and wins over the idle line just played.
        GameData.session.SetInventoryAmount(Inventory.CargoType.Ammo, 0);
        // Waits out the 2 s idle clip before clicking again.
        Seconds(2.1f);
        Click();
        Assert.Equal("Crew_BigBob_LowAmmo", player.CurrentNarrative.id);
        // Its voice starts after the predelay and runs for the clip.
        Seconds(3.6f);
        Click();
        Assert.Equal("Crew_BigBob_Idle", player.CurrentNarrative.id);
    }

    /// <summary>
    /// Layout Holder/Button/ButtonIcon and Holder/Description/Text. The choice test reads the
    /// holder's first TextMeshProUGUI, which is the description text, and clicks the GuiButton on
    /// Button.
    /// </summary>
    private static GameObject ButtonHolder(GameObject parent, string name)
    {
        var holder = Child(parent, name);
        var button = Child(holder, "Button");
        Child(button, "ButtonIcon").AddComponent<Image>();
        button.AddComponent<GuiButton>();
        Child(Child(holder, "Description"), "Text").AddComponent<TextMeshProUGUI>();
        return holder;
    }

    private static GameObject LootBox(GameObject parent, int index)
    {
        var box = Child(parent, "Box" + index);
        // Boxes are spaced 85 units apart along x: box 0 at 0, box 1 at 85.
        box.transform.localPosition = new Vector3(index * 85, 0, 0);
        box.AddComponent<Image>();
        Child(box, "Icon").AddComponent<Image>();
        Child(box, "Text").AddComponent<TextMeshProUGUI>();
        return box;
    }

    /// <summary>
    /// The encounter dialog with the children that its Start looks up.
    /// </summary>
    private static EncounterGUI AddEncounterGui()
    {
        var go = new GameObject("EncounterGUI");
        // Inactive until every field is set, because the dialog's Start looks up these children.
        go.SetActive(false);
        go.AddComponent<GuiController>();
        var gui = go.AddComponent<EncounterGUI>();
        gui.icons = go.AddComponent<GuiIconsLookupTable>();
        gui.regularHeader = Child(go, "Header");
        gui.battleWonHeader = Child(go, "BattleWon");
        gui.glow = Child(go, "Glow");
        gui.titleText = Child(go, "Title").AddComponent<TextMeshProUGUI>();
        gui.descriptionText = Child(go, "Text").AddComponent<TextMeshProUGUI>();
        gui.bottomResizeHandler = go.AddComponent<LayoutElement>();
        gui.boxes = new[] { LootBox(go, 0), LootBox(go, 1) };
        gui.equippables = new GameObject[0];
        gui.buttonBottom = ButtonHolder(go, "Bottom");
        gui.buttonLeft = ButtonHolder(go, "Left");
        gui.buttonRight = ButtonHolder(go, "Right");
        go.SetActive(true);
        return gui;
    }

    private static NarrativeEngineConnection Connect(string from, int anchor, string to)
    {
        // The target comes first in both arrays, with anchor 0, and the source second, with its
        // output anchor. Connect("ask", 1, leave.guid) gives nodeGuids {leave.guid, "ask"} and
        // anchorIndex {0, 1}.
        return new NarrativeEngineConnection { nodeGuids = new[] { to, from }, anchorIndex = new[] { 0, anchor } };
    }

    [Fact]
    public void ChoiceNodeAsksInTheDialogAndFollowsThePickedChoice()
    {
        var go = BuildCabin();
        // Named Dialog to match the choice node's handler field; renaming either breaks the
        // lookup, as the end of the test shows.
        Child(go, "Dialog").AddComponent<NarrativeEngineChoiceHandler>();
        var gui = AddEncounterGui();
        // Reuses the first speech node of two shipped narratives. The take line cues Kregar's
        // glance and the decline line cues HawkEye's talk, which tells which branch ran.
        var take = Narrative("NoShip_Loot_Take").speechNodes[0];
        var leave = Narrative("NoShip_Loot_Decline").speechNodes[0];
        var ask = new NarrativeEngineNodeChoice
        {
            guid = "ask", title = "Encounter/Crates/Title", text = "Encounter/Crates", handler = "Dialog",
            choices = new List<NarrativeEngineChoice>
            {
                new NarrativeEngineChoice { guid = "take", text = "Encounter/ChoiceText/Take" },
                new NarrativeEngineChoice { guid = "leave", text = "Encounter/ChoiceText/Leave" }
            }
        };
        var narrative = ScriptableObject.CreateInstance<NarrativeEngineData>();
        narrative.id = "CratesChoice";
        narrative.startNodeGuid = "ask";
        narrative.choiceNodes = new List<NarrativeEngineNodeChoice> { ask };
        narrative.speechNodes = new List<NarrativeEngineNodeSpeech> { take, leave };
        narrative.connections = new List<NarrativeEngineConnection> { Connect("ask", 0, take.guid), Connect("ask", 1, leave.guid) };
        Player.Step();

        player.Start(narrative);
        Player.Step(3);
        var locale = EvbeDex.Locale.Instance;
        Assert.True(gui.gameObject.activeSelf);
        Assert.Equal(locale.GetString("Encounter/Crates/Title"), gui.titleText.text);
        Assert.Equal(locale.GetString("Encounter/ChoiceText/Leave"), gui.buttonLeft.GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.True(player.IsPlaying);

        // Calls the button's handler directly instead of pointing and clicking.
        gui.buttonLeft.GetComponentInChildren<GuiButton>().onClicked();
        Seconds(0.5f);
        Assert.False(gui.gameObject.activeSelf);
        Assert.Contains("HawkEyeTalkToPlayerOneOff", crew["HawkEye"].animator.triggers);
        Assert.DoesNotContain("KregarGlanceAtPlayerOneOff", crew["Kregar"].animator.triggers);
        Assert.False(player.IsPlaying);

        // A handler that the scene lacks is logged, and the first choice's way is taken.
        ask.handler = "NoDialog";
        player.Start(narrative);
        Seconds(0.5f);
        Assert.Contains(log, l => l.StartsWith("Error") && l.Contains("couldnt find handler 'NoDialog'"));
        Assert.Contains("KregarGlanceAtPlayerOneOff", crew["Kregar"].animator.triggers);
    }

    [Fact]
    public void ANarrativeStartedOverAnotherKeepsPlayingWhenTheFirstEnds()
    {
        BuildCabin();
        ProvideAudio("Kregar/NoShip_Crates_1", 1f);
        ProvideAudio("BigBob/NoShip_Fish_1", 4f);
        Player.Step();
        player.Start("NoShip_Crates");
        // The second narrative starts while the first 1 s clip is still running.
        Seconds(0.5f);
        player.Start("NoShip_Fish");
        // At 1.5 s the first narrative would be over, yet the player keeps the second; by 5.5 s
        // the 4 s fish clip is over too.
        Seconds(1f);
        Assert.True(player.IsPlaying);
        Assert.Equal("NoShip_Fish", player.CurrentNarrative.id);
        Seconds(4f);
        Assert.False(player.IsPlaying);
    }

    [Fact]
    public void IdleChatterGoesOnWhenALowSupplyHasNoNarratives()
    {
        var go = BuildCabin();
        data.narrativeIdle = new List<NarrativeEngineData> { Narrative("Idle_Chatter_1") };
        // An empty list with ammo at zero: low ammo has no narrative to give, and idle chatter
        // must still be chosen without an exception in the log.
        data.narrativeLowAmmo = new List<NarrativeEngineData>();
        GameData.session.SetInventoryAmount(Inventory.CargoType.Ammo, 0);
        var idle = go.AddComponent<NarrativeEnginePlayerIdle>();
        idle.awkardSilenceDuration = 0.5f;
        Player.Step();
        Seconds(0.6f);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
        Assert.Equal("Idle_Chatter_1", player.CurrentNarrative.id);
    }
}
