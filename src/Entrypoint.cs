/*
 * On start, loads ship selection if the tutorial was played, otherwise onboarding.
 */
using UnityEngine;

public class Entrypoint : MonoBehaviour
{
    void Start ()
    {
        if (GameData.session.HasPlayedTutorial())
            TetraScenes.LoadShipSelectionImmediately();
        else
            TetraScenes.LoadOnboardingImmediately();
    }
}
