/*
 * Singleton of tutorial event hooks that each log a line. Some also start the tutorial narrative
 * from ShipViewPrefabs, play GhostShipNew, or fire MasterAudio's "Fadeall" custom event at this
 * transform.
 */
using EvbeDex;
using UnityEngine;
using DarkTonic.MasterAudio;

public class TutorialSounds : SingleInstanceBehavior<TutorialSounds>
{
    public void OnKillGhostShip()
    {
        Debug.Log("smug");
        narrative.engine.NarrativeEnginePlayer.Instance.Start(shipview.ShipViewPrefabs.Instance.tutorialNarrativeData);
    }

    public void OnGhostShipSunk()
    {
        Debug.Log("thunder");
        Debug.Log("What?!");
    }

    public void OnGhostShipReappear()
    {
        Debug.Log("effect");
    }

    public void OnGhostShipAliveAgain()
    {
        Debug.Log("not fair!");
        MasterAudio.PlaySound("GhostShipNew");
    }

    public void OnSceneFadeOut()
    {
        Debug.Log("tear paper");
        MasterAudio.FireCustomEvent("Fadeall", transform);
    }

}
