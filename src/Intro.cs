/*
 * Drives the onboarding intro. At start it hides every child object and caches the controller
 * laser, its line, its reticle and the controller tooltip canvas. Until GDPR acceptance it
 * raycasts the controller pointer each frame and invokes any GuiButton clicked on the pointer
 * layer. Once acceptance is seen, it enables the intro animator, hides the pointer visuals and
 * plays the intro sound, and it does this exactly once. Public methods turn the pointer back on,
 * fire the tutorial trigger, start narratives and hide the skip tooltip.
 */
using UnityEngine;
using DarkTonic.MasterAudio;


public class Intro : MonoBehaviour {
    public GvrPointerPhysicsRaycaster controllerRaycaster;
    public Animator introAnim;
    public Animator tutAnim;
    int clickCount = 0;
    public GameObject tutSkipIntroObj;
    GameObject laser;
    LineRenderer lineRend;
    GameObject reticle;
    GameObject controllerCanvas;
    bool hasOnboardingStarted = false;
    bool tutSkipable = true;

    int appButtonCount = 0;
    float appButtonPressTimestamp = 0;


    // Use this for initialization
    void Start ()
    {
        tutSkipIntroObj.SetActive(false);
        // Requires a GvrLaserVisual and a ControllerInventoryTooltip in the scene; the reticle is
        // taken to be the laser's first child.
        laser = GameObject.FindObjectOfType<GvrLaserVisual>().gameObject;
        controllerCanvas = GameObject.FindObjectOfType<ControllerInventoryTooltip>().gameObject;
        lineRend = laser.GetComponent<LineRenderer>();
        reticle = laser.transform.GetChild(0).gameObject;
        // Kept disabled so the intro animation does not run before onboarding starts.
        introAnim.enabled = false;

        HideAll();
    }

    void HideAll()
    {
        for(int i = 0;i < transform.childCount;i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    void StartOnboarding()
    {
        introAnim.enabled = true;
        LaserOff();
        MasterAudio.PlaySound("SoundFXOnboardingIntro");
    }

    private void LaserOff()
    {
        laser.SetActive(false);
        controllerCanvas.SetActive(false);
        lineRend.enabled = false;
        reticle.SetActive(false);
    }


    public void LaserOn()
    {
        laser.SetActive(true);
        controllerCanvas.SetActive(true);
        lineRend.enabled = true;
        reticle.SetActive(true);
    }

    public void TriggerTutorial()
    {
        tutAnim.SetTrigger("StartTut");
    }

    public void TriggerNarrative(narrative.engine.NarrativeEngineData narrativeData)
    {
        narrative.engine.NarrativeEnginePlayer.Instance.Start(narrativeData);
    }

    private void ShowSkipTooltip()
    {
        tutSkipIntroObj.SetActive(true);
    }


    public void UnwrapPaperSound()
    {
    }

    private void SkipIntro()
    {
        tutSkipIntroObj.SetActive(false);
        LaserOn();
        narrative.engine.NarrativeEnginePlayer.Instance.Stop();
        MasterAudio.FadeOutAllOfSound("SoundFXOnboardingIntro", 0.5f);
        introAnim.SetTrigger("SkipIntro");
    }

    public void SkipOff()
    {
        tutSkipable = false;
        tutSkipIntroObj.SetActive(false);
    }


    // Update is called once per frame
    void Update ()
    {

        if(!hasOnboardingStarted)
        {
            RaycastHit hit;
            Ray ray = controllerRaycaster.GetLastRay().ray;
            // Casts 10 units against only the IgnorePointerRay layer; with no hit, hit stays
            // default and its collider is null.
            Physics.Raycast(ray, out hit, 10, 1 << LayerMask.NameToLayer("IgnorePointerRay"));
            if(hit.collider != null)
            {
                var btn = hit.collider.GetComponent<GuiButton>();
                if (btn != null && TetraHelpers.IsClick())
                    btn.onClicked.Invoke();
            }
        }

        if(!hasOnboardingStarted && GDPRDialogStatus.HasAccepted())
        {
            // Set first so StartOnboarding runs only once and the button raycast above stops.
            hasOnboardingStarted = true;
            StartOnboarding();
        }
    }



}
