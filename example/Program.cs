using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Does the engine's part at start-up: the first scene holds one object with Entrypoint; the
// engine then runs frames. Prints the scene that the start loaded.
public static class Program
{
    public static int Main(string[] args)
    {
        // Analytics, if a scene sends any, stay on this machine.
        if (Environment.GetEnvironmentVariable("GAME_TRACKING_URL") == null)
            Environment.SetEnvironmentVariable("GAME_TRACKING_URL", "http://127.0.0.1:9/events/");

        var start = new GameObject("Entrypoint");
        start.AddComponent<Entrypoint>();

        Player.Step(10);

        var scene = SceneManager.GetActiveScene();
        Console.WriteLine("Loaded scene: " + scene.name + " (" + scene.path + ")");
        return 0;
    }
}
