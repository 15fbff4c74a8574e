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
