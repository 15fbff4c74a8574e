/*
 * Checks which scene the entry point opens first: Onboarding while saved progress is reset, and
 * ShipSelection once the tutorial counts as finished.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    private static string RunStart()
    {
        // Each run adds a new Entrypoint and returns the active scene's path after five steps.
        new GameObject("Entrypoint").AddComponent<Entrypoint>();
        Player.Step(5);
        return SceneManager.GetActiveScene().path;
    }

    [Fact]
    public void FreshPlayerGoesToOnboardingAndReturningPlayerToShipSelect()
    {
        GameData.session.ResetPersistentData();
        Assert.Equal(TetraScenes.Onboarding, RunStart());

        GameData.session.OnFinishedTutorial();
        Player.Reset();
        Assert.Equal(TetraScenes.ShipSelection, RunStart());
    }
}
