using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TButt;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one world per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each starts from an empty world, with saved progress in a temporary file.
/// It also holds the set-up steps that many tests share: building objects, the common VR scene
/// and what the player does with the controller.
/// </summary>
public abstract class GameTest : IDisposable
{
    static GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".json"));
        // No test sends analytics off this machine; a test that reads them starts its own listener.
        Environment.SetEnvironmentVariable("GAME_TRACKING_URL", "http://127.0.0.1:9/events/");
    }

    readonly List<Application.LogCallback> logRecorders = new List<Application.LogCallback>();

    protected GameTest()
    {
        Player.Reset();
    }

    public virtual void Dispose()
    {
        // The VR pointer is process-wide, and the engine's reset leaves what it points at.
        GvrPointerInputModule.Pointer.CurrentRaycastResult = new RaycastResult();
        foreach (Application.LogCallback record in logRecorders)
        {
            Application.logMessageReceived -= record;
        }
        Player.Reset();
    }

    /// <summary>What the game logs from now until the test ends, a line each as "Type: message".</summary>
    protected List<string> RecordLog()
    {
        var lines = new List<string>();
        Application.LogCallback record = (message, stackTrace, type) => lines.Add(type + ": " + message);
        Application.logMessageReceived += record;
        logRecorders.Add(record);
        return lines;
    }

    // ---------------------------------------------------------------- objects

    /// <summary>
    /// The child at the slash path under parent (or from a root when parent is null): each name
    /// is found among the children, or created (keeping its local place) where it is missing.
    /// </summary>
    internal static GameObject Child(GameObject parent, string path)
    {
        GameObject current = parent;
        foreach (string name in path.Split('/'))
        {
            GameObject next = null;
            for (int i = 0; current != null && i < current.transform.childCount; i++)
            {
                if (current.transform.GetChild(i).name == name)
                {
                    next = current.transform.GetChild(i).gameObject;
                }
            }
            if (next == null)
            {
                next = new GameObject(name);
                if (current != null)
                {
                    next.transform.SetParent(current.transform, false);
                }
            }
            current = next;
        }
        return current;
    }

    /// <summary>A button the pointer can hit: on the selectable layer, with a box collider and an image.</summary>
    internal static GuiButton Button(GameObject parent, string name, Vector3? colliderSize = null)
    {
        GameObject go = Child(parent, name);
        go.layer = LayerMask.NameToLayer("SelectableObject");
        var collider = go.AddComponent<BoxCollider>();
        if (colliderSize.HasValue)
        {
            collider.size = colliderSize.Value;
        }
        go.AddComponent<Image>();
        return go.AddComponent<GuiButton>();
    }

    /// <summary>
    /// What every VR scene holds: the main camera (left out when withCamera is false, and then
    /// CommonSceneSetup sets up no pointer), the inactive controller pointer prefab with its laser,
    /// CommonSceneSetup with the loading screen under VRSetup, and UiSounds (when withUiSounds).
    /// </summary>
    internal static CommonSceneSetup BuildCommonScene(bool withCamera = true, bool withUiSounds = true)
    {
        if (withCamera)
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
        }

        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject pointer = Child(prefabs, "GvrControllerPointer");
        Child(pointer, "Laser").AddComponent<GvrLaserPointer>();
        Child(pointer, "ControllerVisual");
        pointer.AddComponent<GvrTrackedController>();
        pointer.AddComponent<CommonSceneSetup.FakeArmModel>();

        var root = new GameObject("CommonSceneSetup");
        root.SetActive(false);
        GameObject text = Child(root, "VRSetup/LoadingScreen/Canvas/Text");
        text.AddComponent<TextMeshProUGUI>();
        text.AddComponent<EvbeDex.LocalizedText>();
        var setup = root.AddComponent<CommonSceneSetup>();
        setup.controllerPointerPrefab = pointer;
        root.SetActive(true);
        if (withUiSounds)
        {
            new GameObject("UiSounds").AddComponent<UiSounds>();
        }
        return setup;
    }

    // ---------------------------------------------------------------- frames and the controller

    /// <summary>Steps frames until done answers true, for at most maxFrames; answers done then.</summary>
    internal static bool StepUntil(Func<bool> done, int maxFrames = 900)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            Player.Step(1);
        }
        return done();
    }

    /// <summary>What the VR pointer reports it is on (its hit point is the object's centre), then a frame; null is nothing.</summary>
    internal static void PointAt(GameObject target)
    {
        GvrPointerInputModule.Pointer.CurrentRaycastResult = target == null
            ? new RaycastResult()
            : new RaycastResult { gameObject = target, worldPosition = target.transform.position };
        Player.Step(1);
    }

    /// <summary>Presses the controller's click button, holds it for frames, lets go and steps a frame.</summary>
    internal static void Hold(int frames)
    {
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(frames);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        Player.Step(1);
    }

    /// <summary>A click of the controller button: pressed for a frame, then let go.</summary>
    internal static void Click()
    {
        Hold(1);
    }

    /// <summary>Points the controller at the object, clicks and, letting go, points at nothing, as the player does.</summary>
    internal static void Click(GameObject target)
    {
        PointAt(target);
        TBDaydreamController.Press(TBAVRInputType.ClickButton);
        Player.Step(1);
        TBDaydreamController.Release(TBAVRInputType.ClickButton);
        PointAt(null);
    }

    // ---------------------------------------------------------------- the program

    /// <summary>The analytics tracker the game registers; it is process-wide, and null is none.</summary>
    internal static void SetTracker(EvbeDex.Tracking.Tracker tracker)
    {
        typeof(EvbeDex.Tracking).GetField("tracker", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, tracker);
    }
}
