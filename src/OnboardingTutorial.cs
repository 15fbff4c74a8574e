/*
 * Runs the map-navigation tutorial. Each frame the controller pointer is raycast against the
 * IgnorePointerRay layer. Hovering NavEmpty or NavGhostShip sets the matching hover trigger, and a
 * click sets its travel trigger, records progress in tutStep and plays sailing sounds. When
 * nothing is hit, the unhover trigger for the current step is set. Start and LoadTutorial submit
 * tracking events, and LoadTutorial does so after loading the battle scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;

public class OnboardingTutorial : MonoBehaviour {
    public GvrPointerPhysicsRaycaster controllerRaycaster;
    public GameObject NavEmpty;
    public GameObject NavGhostShip;
    public Animator tutAnim;
    int tutStep = 0;


    // Use this for initialization
    void Start ()
    {
        EvbeDex.Tracking.Track("rg_tutorial_started").Submit();
    }


    public void LoadTutorial()
    {
		TetraScenes.LoadShipViewBattleMode();
        EvbeDex.Tracking.Track("rg_tutorial_ghostship_map_finished").Submit();
    }


    // Update is called once per frame
    void Update ()
    {
        RaycastHit hit;
        Ray ray = controllerRaycaster.GetLastRay().ray;
        Physics.Raycast(ray, out hit, 10, 1 << LayerMask.NameToLayer("IgnorePointerRay"));
            if (hit.collider != null)
            {
                if (hit.collider.gameObject == NavEmpty)
                {
                    // Clearing the pending unhover trigger keeps it from firing a transition after
                    // the hover one.
                    tutAnim.ResetTrigger("UnHoverEmpty");
                    tutAnim.SetTrigger("HoverEmpty");

                    if (TetraHelpers.IsClick())
                    {
                        tutAnim.SetTrigger("GoToEmpty");
                        // tutStep is 0 before any click, 1 after sailing to the empty spot and 2
                        // after sailing to the ghost ship.
                        tutStep = 1;
                        MasterAudio.PlaySound("ShipSoundsailing");
                        MasterAudio.PlaySound("ShipSailCatchWind");
                    }
                }

                if(hit.collider.gameObject == NavGhostShip)
                {
                    tutAnim.SetTrigger("HoverGhost");

                    if (TetraHelpers.IsClick())
                    {
                        tutAnim.SetTrigger("GoToGhostShip");
                        tutStep = 2;
                        MasterAudio.PlaySound("ShipSoundsailing");
                        MasterAudio.PlaySound("ShipSailCatchWind");
                    }
                }
            }
            else
            {
            // At step 2 neither unhover trigger is set.
            if (tutStep == 0)
            {
                tutAnim.ResetTrigger("HoverEmpty");
                tutAnim.SetTrigger("UnHoverEmpty");
            }
            if(tutStep == 1)
            {
                tutAnim.ResetTrigger("HoverGhost");
                tutAnim.SetTrigger("UnHoverGhost");
            }
            }
    }


    public void TriggerNarrative(narrative.engine.NarrativeEngineData narrativeData)
    {
        narrative.engine.NarrativeEnginePlayer.Instance.Start(narrativeData);
    }




}
