/*
 * Tests the tracking layer and the debug aids. TrackingTests point HTTPTracking, through
 * GAME_TRACKING_URL, at a loopback listener that records each request line. Each test steps until
 * the expected count arrives and parses query strings to check event names and parameters. It also
 * covers ErrorCheckingTracker, dummy events when no tracker is registered, and ShipViewTracking's
 * battle events; the process-wide tracker is cleared on construction and on Dispose. DebugAidTests
 * use simulated buttons and keys to check scene reloads, the five-touch shortcut, DebugText and
 * VisualErrorLogger, whose private static instance is reset by reflection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EvbeDex;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;

public class TrackingTests : GameTest
{
    /// <summary>
    /// Records the request lines of the HTTP GETs that reach a free port on 127.0.0.1, and answers
    /// each with an empty 200.
    /// </summary>
    sealed class Listener : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port. Url reads the port actually bound from
        /// LocalEndpoint, so it is only valid after Start.
        /// </summary>
        readonly TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        readonly CancellationTokenSource stop = new CancellationTokenSource();
        /// <summary>
        /// Written by the serving task and read by the test thread, so every access locks the list
        /// itself.
        /// </summary>
        public readonly List<string> requests = new List<string>();

        public Listener()
        {
            server.Start();
            // The accept loop runs on the thread pool, so requests are answered while the test
            // thread keeps stepping.
            Task.Run(Serve);
        }

        public string Url
        {
            get { return "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/events/"; }
        }

        async Task Serve()
        {
            // Cancelling the token or stopping the server makes a pending await throw, and the
            // catch below takes that as the end of serving.
            try {
                while (true) {
                    // Connections are served one at a time; the using block closes each client
                    // after its answer.
                    using (TcpClient client = await server.AcceptTcpClientAsync(stop.Token)) {
                        NetworkStream stream = client.GetStream();
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        // Only the request line is kept. Header lines are then read until the
                        // blank line that ends them, or until null at the end of the stream.
                        string requestLine = await reader.ReadLineAsync(stop.Token);
                        while (!string.IsNullOrEmpty(await reader.ReadLineAsync(stop.Token))) {
                        }
                        // An empty 200 with Connection: close, so the client reads no body and
                        // expects the connection to end.
                        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        await stream.WriteAsync(answer, stop.Token);
                        // Each line is recorded after its answer is written, so Count rises only
                        // for requests already answered.
                        lock (requests) {
                            requests.Add(requestLine);
                        }
                    }
                }
            } catch (Exception) {
                // Stopped.
            }
        }

        public int Count
        {
            get { lock (requests) { return requests.Count; } }
        }

        public void Dispose()
        {
            // Cancel comes before Stop so that both the pending accept and any read in progress
            // end.
            stop.Cancel();
            server.Stop();
        }
    }

    readonly List<string> log;
    /// <summary>
    /// Set only by StartHttpTracking, so it stays null for Dispose in tests without HTTP tracking.
    /// </summary>
    Listener listener;

    public TrackingTests()
    {
        // The registered tracker is process-wide; each test starts with none, as a fresh program does.
        SetTracker(null);
        log = RecordLog();
    }

    /// <summary>
    /// The tracker is cleared before the listener closes, then the base teardown runs.
    /// </summary>
    public override void Dispose()
    {
        SetTracker(null);
        listener?.Dispose();
        base.Dispose();
    }

    /// <summary>A listener on 127.0.0.1 and HTTPTracking as the scene holds it, pointed at the listener.</summary>
    HTTPTracking StartHttpTracking()
    {
        listener = new Listener();
        // The address is set before HTTPTracking is added, so it is already in place whenever the
        // component reads it.
        Environment.SetEnvironmentVariable("GAME_TRACKING_URL", listener.Url);
        return new GameObject("Tracking").AddComponent<HTTPTracking>();
    }

    /// <summary>Steps frames until the listener has recorded count requests, for at most five seconds.</summary>
    List<string> StepUntilReceived(int count)
    {
        // Stops once the count is reached or after 5 s of wall time; the 1 ms sleep gives the
        // serving thread time between steps. The copy taken under the lock stays fixed while later
        // requests arrive.
        var clock = Stopwatch.StartNew();
        while (listener.Count < count && clock.ElapsedMilliseconds < 5000) {
            Player.Step(1);
            Thread.Sleep(1);
        }
        lock (listener.requests) {
            return new List<string>(listener.requests);
        }
    }

    /// <summary>
    /// A request line such as "GET /e?a=1&amp;b=x+y HTTP/1.1" is split on spaces to get the URL,
    /// then on &amp; and =. The + becomes a space before unescaping, so scene=a+b%26c gives "a
    /// b&amp;c". Without '?', IndexOf gives -1 and the whole URL is parsed. A repeated key keeps
    /// its last value.
    /// </summary>
    static Dictionary<string, string> Query(string requestLine)
    {
        string url = requestLine.Split(' ')[1];
        var values = new Dictionary<string, string>();
        foreach (string pair in url.Substring(url.IndexOf('?') + 1).Split('&')) {
            string[] kv = pair.Split('=');
            values[kv[0]] = Uri.UnescapeDataString(kv[1].Replace('+', ' '));
        }
        return values;
    }

    [Fact]
    public void HttpTrackingSendsEachSubmittedEventAsAGetToTheSetAddress()
    {
        // One step before tracking lets the component start.
        StartHttpTracking();
        Player.Step(1);

        // The space and the & in the value go out as + and %26, the int and bool as 3 and True,
        // and the device id follows the event name.
        Tracking.Track("rg_test").AddParameter("scene", "a b&c").AddParameter("count", 3).AddParameter("won", true).Submit();
        Tracking.Track("rg_test").Submit();
        List<string> got = StepUntilReceived(2);

        Assert.Equal(2, got.Count);
        Assert.StartsWith("GET /events/", got[0]);
        Assert.EndsWith("?event_name=rg_test&http_device_uid=" + SystemInfo.deviceUniqueIdentifier + "&scene=a+b%26c&count=3&won=True HTTP/1.1", got[0]);
        // Identical events still go out as distinct URLs.
        Assert.EndsWith("?event_name=rg_test&http_device_uid=" + SystemInfo.deviceUniqueIdentifier + " HTTP/1.1", got[1]);
        // The 48 characters compared are "GET /events/" and the 36 that follow it.
        Assert.NotEqual(got[0].Substring(0, 48), got[1].Substring(0, 48));
    }

    [Fact]
    public void SecondTrackerIsJoinedByMultiTrackerAndMisuseIsCaughtWithoutStoppingTheOther()
    {
        StartHttpTracking();
        // With two trackers registered, each event goes to both through MultiTracker.
        Tracking.RegisterTracker(new ErrorCheckingTracker());

        // An event left open makes the checker refuse the next one; the HTTP tracker still sends it.
        Tracking.Track("rg_open").AddParameter("n", 1);
        Tracking.TrackingEvent second = Tracking.Track("rg_second").AddParameter("n", 2);
        second.Submit();
        // Submitting twice fails in HTTPTracking, whose URL is gone; MultiTracker logs it and goes on.
        second.Submit();
        List<string> got = StepUntilReceived(1);

        // rg_open is never submitted, so the one request is rg_second, carrying only n=2.
        Assert.Single(got);
        Assert.Contains("event_name=rg_second&", got[0]);
        Assert.EndsWith("&n=2 HTTP/1.1", got[0]);
        // The first error is the checker refusing rg_second, and the second is the repeated
        // Submit; the HTTP send still happens between them.
        Assert.Contains(log, l => l.StartsWith("Error: Failed to track using") && l.Contains("before submitting previous event \"rg_open\""));
        Assert.Contains(log, l => l.StartsWith("Error: Failed to submit event"));
    }

    [Fact]
    public void ErrorCheckingTrackerRejectsRepeatedParametersSubmitsAndOpenEvents()
    {
        var checker = new ErrorCheckingTracker();
        Tracking.TrackingEvent e = checker.Track("rg_a");
        e.AddParameter("n", 1);
        // A name reused with another type is caught too, since every value is kept as text.
        Assert.Throws<ErrorCheckingTracker.Failure>(() => e.AddParameter("n", "1"));
        // Opening rg_b while rg_a is still open is refused, as are a second Submit and a parameter
        // added after Submit.
        Assert.Throws<ErrorCheckingTracker.Failure>(() => checker.Track("rg_b"));
        e.Submit();
        Assert.Throws<ErrorCheckingTracker.Failure>(() => e.Submit());
        Assert.Throws<ErrorCheckingTracker.Failure>(() => e.AddParameter("m", 2f));
        // Once rg_a is submitted, a new event may reuse the name n, since the checks apply per
        // event.
        checker.Track("rg_b").AddParameter("n", 1).Submit();
    }

    [Fact]
    public void WithoutTrackerEventsAreDummiesAndFirebaseStaysOffOffAndroid()
    {
        // Off Android, FirebaseTracking logs an exception naming that platform and registers no
        // tracker.
        new GameObject("Firebase").AddComponent<EvbeDex.FirebaseTracking>();
        Player.Step(2);

        Tracking.TrackingEvent e = Tracking.Track("rg_nobody");
        // The dummy takes a string, int, float, double and bool parameter and then Submit, all
        // without error.
        e.AddParameter("a", "x").AddParameter("b", 1).AddParameter("c", 1f).AddParameter("d", 1.0).AddParameter("e", false).Submit();

        Assert.IsType<DummyEvent>(e);
        Assert.Contains(log, l => l.StartsWith("Exception: ") && l.Contains("Android"));
        Assert.Contains("Warning: Tried to track event rg_nobody, but no tracking handler has been registered", log);
    }

    [Fact]
    public void ShipViewTrackingReportsABattleStartAndItsStatsOnTeardown()
    {
        // This mode change comes before any tracker is registered, so nothing is sent for it.
        ShipViewMode.ChangeMode(ShipViewMode.Mode.Management);
        StartHttpTracking();
        Tracking.RegisterTracker(new ErrorCheckingTracker());
        // Health capacity and amount are both 2, so the ship starts at full health.
        GameData.session.ShipHealthCapacity = 2f;
        GameData.session.ShipHealthAmount = 2f;
        // Cleared so that the final check for errors and exceptions covers only the tracking calls
        // below.
        log.Clear();

        // Outside battle nothing is sent, neither at start nor at teardown.
        ShipViewTracking.StartNewShipViewSession("SeaLion", "None", false, 4, 2f, 0f, 10, 2);
        var calm = new GameObject("ShipView").AddComponent<ShipViewTracking>();
        Player.Step(1);
        calm.OnBattleOver(true, 2f, 0f);
        // Unity defers Destroy, so a step follows it before the next session starts.
        UnityEngine.Object.Destroy(calm.gameObject);
        Player.Step(1);

        // The change to Battle is the first of the four expected requests.
        ShipViewMode.ChangeMode(ShipViewMode.Mode.Battle);
        ShipViewTracking.StartNewShipViewSession("SeaLion", "EasyPirate", true, 4, 2f, 5f, 10, 2);
        var tracking = new GameObject("ShipView").AddComponent<ShipViewTracking>();
        Player.Step(1);
        // A cannon room re-equipped with voodoo reports the old cannon and the new voodoo.
        tracking.OnChangeRoom(2, shipview.RoomType.Cannon, Inventory.CannonType.Fire_E_Fire, Inventory.VoodooType.Invalid,
            new shipview.ShipLayout.RoomDefinition { type = shipview.RoomType.Voodoo, voodooType = Inventory.VoodooType.GasCloud });
        tracking.OnFireStarted();
        tracking.OnAmmoUsed();
        tracking.OnAmmoUsed();
        tracking.OnScrapCannonballFired();
        tracking.OnCrewMemberDied();
        tracking.OnBattleOver(true, 1.5f, 0f);
        UnityEngine.Object.Destroy(tracking.gameObject);
        // The four requests are the mode change, the session start, the room change and the battle
        // end, which arrives after teardown.
        List<string> got = StepUntilReceived(4);

        Assert.Equal(4, got.Count);
        Assert.Equal("rg_shipview_mode_Battle", Query(got[0])["event_name"]);
        Dictionary<string, string> started = Query(got[1]);
        Assert.Equal("rg_shipview_started", started["event_name"]);
        Assert.Equal("EasyPirate", started["enemy_ship_table_id"]);
        // The expected health values are the float figures times 100: enemy 5 becomes 500, player
        // 2 becomes 200, and 1.5 at battle end becomes 150.
        Assert.Equal("500", started["current_enemy_ship_start_hp"]);
        Assert.Equal("200", started["current_player_ship_hp"]);
        Dictionary<string, string> changed = Query(got[2]);
        Assert.Equal("rg_shipview_change_room", changed["event_name"]);
        Assert.Equal("Fire_E_Fire", changed["from_room"]);
        Assert.Equal("GasCloud", changed["to_room"]);
        Dictionary<string, string> ended = Query(got[3]);
        Assert.Equal("rg_shipview_ended", ended["event_name"]);
        Assert.Equal("True", ended["was_victory"]);
        Assert.Equal("150", ended["player_ship_current_hp"]);
        Assert.Equal("0", ended["enemy_ship_current_hp"]);
        Assert.Equal("2", ended["player_ammo_used"]);
        Assert.Equal("3", ended["player_shot_cannons_total_count"]);
        Assert.Equal("3", ended["player_crew_current_count"]);
        Assert.Equal("1", ended["fires_occured_count"]);
        Assert.DoesNotContain(log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}

public class DebugAidTests : GameTest
{
    /// <summary>
    /// Log lines captured for this test, checked for DebugText's refusal of a second instance.
    /// </summary>
    readonly List<string> log;

    public DebugAidTests()
    {
        log = RecordLog();
    }

    public override void Dispose()
    {
        // A scene change left unfinished keeps the controller locked for whoever runs next.
        TButt.TBDaydreamController.disableInteractions = false;
        base.Dispose();
    }

    /// <summary>
    /// Path of the active scene, compared with TetraScenes paths.
    /// </summary>
    static string ScenePath
    {
        get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().path; }
    }

    /// <summary>
    /// One press and release with no step between, then a 10-step gap, so consecutive calls count
    /// as separate quick touches.
    /// </summary>
    static void Touch()
    {
        TButt.TBDaydreamController.Press(TButt.TBAVRInputType.ClickButton);
        TButt.TBDaydreamController.Release(TButt.TBAVRInputType.ClickButton);
        Player.Step(10);
    }

    [Fact]
    public void AppButtonOrNReloadsTheSceneAndSoDoesAClickWithClickReload()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(TetraScenes.CaptainsCabin);
        // The handler is attached after the first LoadScene, so loads counts only the reloads that
        // follow.
        int loads = 0;
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => loads++;
        new GameObject("Debug").AddComponent<ReloadSceneApp>();
        Player.Step(2);
        Assert.Equal(0, loads);

        TButt.TBDaydreamController.Press(TButt.TBAVRInputType.AppButton);
        Player.Step(1);
        TButt.TBDaydreamController.Release(TButt.TBAVRInputType.AppButton);
        Assert.Equal(1, loads);
        Assert.Equal(TetraScenes.CaptainsCabin, ScenePath);
        // The reload leaves no ReloadSceneApp in the scene, so a new one is added before the N key
        // check.
        Assert.Null(GameObject.FindObjectOfType<ReloadSceneApp>());

        new GameObject("Debug").AddComponent<ReloadSceneApp>();
        Player.Step(1);
        Input.Press(KeyCode.N);
        Player.Step(1);
        Input.Release(KeyCode.N);
        Assert.Equal(2, loads);

        // ClickReload reloads the scene on a plain press and release of the click button.
        new GameObject("Debug").AddComponent<ClickReload>();
        Player.Step(1);
        TButt.TBDaydreamController.Press(TButt.TBAVRInputType.ClickButton);
        Player.Step(1);
        TButt.TBDaydreamController.Release(TButt.TBAVRInputType.ClickButton);
        Assert.Equal(3, loads);
        Assert.Equal(TetraScenes.CaptainsCabin, ScenePath);
    }

    [Fact]
    public void FiveQuickTouchesGoToTheShipViewBattleAndAPauseStartsTheCountAgain()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(TetraScenes.CaptainsCabin);
        ShipViewMode.ChangeMode(ShipViewMode.Mode.Management);
        BuildCommonScene(withUiSounds: false);
        new GameObject("Debug").AddComponent<FiveTouchToGoToShipView>();
        // 60 steps pass before the first touch.
        Player.Step(60);

        for (int i = 0; i < 4; i++) {
            Touch();
        }
        // Four touches, a 60-step pause and four more leave the mode in Management. The pause
        // restarts the count, so the next touch is the fifth of the new run.
        Player.Step(60);
        for (int i = 0; i < 4; i++) {
            Touch();
        }
        Assert.True(ShipViewMode.IsInManagement());

        // The fifth touch switches to Battle, and within 120 steps the ShipView scene is loaded.
        Touch();
        Assert.True(ShipViewMode.IsInBattle());
        Player.Step(120);
        Assert.Equal(TetraScenes.ShipView, ScenePath);
    }

    [Fact]
    public void DebugTextShowsKeywordLinesFirstThenTheNewestLinesAndClears()
    {
        // Without a DebugText in the scene the callers' prints go nowhere.
        DebugText.Print("lost");
        // Clear with no DebugText likewise has nothing to act on.
        DebugText.Clear();

        var go = new GameObject("DebugText");
        go.SetActive(false);
        var text = Child(go, "Text").AddComponent<UnityEngine.UI.Text>();
        var debugText = go.AddComponent<DebugText>();
        debugText.textField = text;
        // numLines is 4, and the text object stays hidden until the first print.
        debugText.numLines = 4;
        go.SetActive(true);
        Assert.False(text.gameObject.activeSelf);

        DebugText.Print("Hit object without rigidbody!!");
        // A print under a keyword replaces that keyword's earlier value, so 12.5 then 13 under
        // deltaRot shows as "deltaRot: 13". The format string receives -0.1f and shows "-0.1".
        DebugText.Print("12.5", "deltaRot");
        DebugText.Print("Camera at offset {0}", -0.1f);
        DebugText.Print("13", "deltaRot");
        DebugText.Print("Found no clear paths!");
        Assert.True(text.gameObject.activeSelf);
        // One keyword line and the separator leave room for three ring slots, newest first.
        Assert.Equal("deltaRot: 13\n~~~\nFound no clear paths!\nCamera at offset -0.1\nHit object without rigidbody!!\n", text.text);

        // Clearing the keyword removes its line and the ~~~ separator; Clear without arguments
        // empties the text.
        DebugText.Clear("deltaRot");
        Assert.Equal("Found no clear paths!\nCamera at offset -0.1\nHit object without rigidbody!!\n", text.text);
        DebugText.Clear();
        Assert.Equal("", text.text);

        // A second DebugText in the scene is refused.
        var second = new GameObject("DebugText2");
        second.AddComponent<DebugText>();
        // The refusal reaches the log as a logged exception.
        Assert.Contains("Exception: Exception: Only one DebugText instance allowed in each scene!", log);
    }

    /// <summary>
    /// The error box prefab is not shipped: a placeholder with the children the boxes fill stands
    /// in at its Resources path, and the logger is set up afresh to find it.
    /// </summary>
    static void EnableVisualErrorLogger()
    {
        var holder = new GameObject("Assets");
        // The inactive holder keeps the placeholder from waking. ErrorText is Panel child 0 and
        // Stacktrace child 1, the indices BoxText reads.
        holder.SetActive(false);
        GameObject prefab = Child(holder, "VisualErrorLogger");
        GameObject panel = Child(prefab, "Panel");
        Child(panel, "ErrorText").AddComponent<UnityEngine.UI.Text>();
        Child(panel, "Stacktrace").AddComponent<UnityEngine.UI.Text>();
        Resources.Provide("VisualErrorLogger", prefab);
        // The instance is cleared first, so Enable sets up a new logger that loads this
        // placeholder.
        SetVisualErrorLogger(null);
        VisualErrorLogger.Enable();
    }

    static void SetVisualErrorLogger(object instance)
    {
        // Writes VisualErrorLogger's private static instance field by reflection; null leaves no
        // logger in place for the next Enable.
        typeof(VisualErrorLogger).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, instance);
    }

    static string BoxText(VisualErrorLogger.ErrorLogInstance box, int field)
    {
        // Child 0 of a box is its Panel; field 0 gives the error text and field 1 the stack trace.
        return box.transform.GetChild(0).GetChild(field).GetComponent<UnityEngine.UI.Text>().text;
    }

    [Fact]
    public void ErrorsShowAsBoxesBeforeTheEyeThatCloseOldestFirst()
    {
        var rig = new GameObject("CameraHolder").AddComponent<TButt.TBCameraRig>();
        EnableVisualErrorLogger();
        try {
            // The warning makes no box, while the error and the logged exception make one each.
            Debug.LogWarning("only a warning");
            Debug.LogError("first");
            try {
                throw new InvalidOperationException("second");
            } catch (InvalidOperationException e) {
                Debug.LogException(e);
            }
            var boxes = new List<VisualErrorLogger.ErrorLogInstance>(UnityEngine.Object.FindObjectsOfType<VisualErrorLogger.ErrorLogInstance>());
            // FindObjectsOfType gives no set order, so boxes are sorted by error text; "first"
            // sorts before "InvalidOperationException: second".
            boxes.Sort((a, b) => BoxText(a, 0).CompareTo(BoxText(b, 0)));
            Assert.Equal(2, VisualErrorLogger.NumberOfVisibleErrorBoxes);
            Assert.Equal(new[] { "first", "InvalidOperationException: second" }, boxes.ConvertAll(b => BoxText(b, 0)));
            // The exception's stack trace names this test method.
            Assert.Contains("ErrorsShowAsBoxesBeforeTheEyeThatCloseOldestFirst", BoxText(boxes[1], 1));
            // Each box sits a little offset from the one before, in front of the eye.
            Assert.Same(rig.GetTBCenter(), boxes[1].transform.parent);
            Assert.Equal(0.005f, boxes[1].transform.localPosition.x, 5);

            // The app button closes the older box, the one for "first", and Backspace then closes
            // the other.
            TButt.TBDaydreamController.Press(TButt.TBAVRInputType.AppButton);
            TButt.TBDaydreamController.Release(TButt.TBAVRInputType.AppButton);
            Player.Step(1);
            Assert.Equal(1, VisualErrorLogger.NumberOfVisibleErrorBoxes);
            Assert.True(boxes[0] == null);
            Input.Press(KeyCode.Backspace);
            Input.Release(KeyCode.Backspace);
            Player.Step(1);
            Assert.Equal(0, VisualErrorLogger.NumberOfVisibleErrorBoxes);
        } finally {
            // Runs even if an assertion fails, so later tests log errors without boxes; after
            // Disable a new error makes none.
            VisualErrorLogger.Disable();
            SetVisualErrorLogger(null);
        }
        Debug.LogError("after disable");
        Assert.Equal(0, VisualErrorLogger.NumberOfVisibleErrorBoxes);
    }

    [Fact]
    public void AnErrorBeforeTheCameraRigExistsMakesOneBoxThatMovesBeforeTheEyeLater()
    {
        // As at the program's start: no rig has been set up yet.
        typeof(TButt.TBCameraRig).GetProperty("instance").SetValue(null, null);
        // The logger is enabled while no rig exists.
        EnableVisualErrorLogger();
        try {
            Debug.LogError("early");
            // The early error still gets a box. One step after a rig is created, that box sits
            // under the rig's center.
            Assert.Equal(1, VisualErrorLogger.NumberOfVisibleErrorBoxes);
            var rig = new GameObject("CameraHolder").AddComponent<TButt.TBCameraRig>();
            Player.Step(1);
            Assert.Same(rig.GetTBCenter(), UnityEngine.Object.FindObjectOfType<VisualErrorLogger.ErrorLogInstance>().transform.parent);
        } finally {
            VisualErrorLogger.Disable();
            SetVisualErrorLogger(null);
        }
    }
}
