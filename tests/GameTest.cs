using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each starts from an empty world, with saved progress in a temporary file.
/// </summary>
public abstract class GameTest : IDisposable
{
    static GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".json"));
        // No test sends analytics off this machine; a test that reads them starts its own listener.
        Environment.SetEnvironmentVariable("GAME_TRACKING_URL", "http://127.0.0.1:9/events/");
    }

    protected GameTest()
    {
        Player.Reset();
    }

    public virtual void Dispose()
    {
        Player.Reset();
    }
}
