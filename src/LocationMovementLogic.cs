/*
 * Runs a pointer-driven room. At start it finds the camera and controller rigs by name, parents
 * them under the player, and places a fade sprite in front of the eye. Each frame a ray from the
 * laser decides the action. Pressing on a Node fades out, moves the player to the node and fades
 * back in. Pressing on a Pickupable object attaches it to the controller until a release throws
 * it. Holding on the Chest fills a meter that opens it after about one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LocationMovementLogic : MonoBehaviour
{

    private GameObject cameraHolder;
    private GameObject controllerHolder;
    private GameObject controllerObjParent;
    private GameObject laser;
    private GameObject player;
    private GameObject fadeSprite;
    private SpriteRenderer rend;
    private GameObject centerEyeAnchor;

    /// <summary>
    /// Applied with AddRelativeForce in its default mode, along the object's local forward.
    /// </summary>
    private float releaseForce = 500f;

    private GvrLaserPointer laserPointer;

    private GameObject lastNodeHit;
    private GameObject lastHightlight;
    private GameObject lastPickedupObj;

    private GameObject chest;
    private Animator chestAnim;
    /// <summary>
    /// Grows by chestOpenRate per second of holding; reaching 1 opens the chest.
    /// </summary>
    private float currentChestProgress;
    private float chestOpenRate = 1f;
    /// <summary>
    /// Once this is false, holding no longer adds progress and releasing no longer resets it.
    /// </summary>
    private bool chestClosed = true;

    private GameObject meter;
    private Renderer meterRend;

    // Use this for initialization
    void Start()
    {
        cameraHolder = GameObject.Find("CameraHolder");
        controllerHolder = GameObject.Find("GvrControllerPointer(Clone)");

        player = EvbeDex.Find.ChildByName(this, "Player");
        cameraHolder.transform.parent = player.transform;
        controllerHolder.transform.parent = player.transform;
        // Places the controller 1.4 units above the player's origin.
        controllerHolder.transform.localPosition = new Vector3(0f, 1.4f, 0f);

        controllerObjParent = EvbeDex.Find.ChildByName(controllerHolder.transform, "ControllerVisual");
        laser = EvbeDex.Find.ChildByName(controllerHolder.transform, "Laser");
        laserPointer = laser.GetComponent<GvrLaserPointer>();
        laserPointer.maxPointerDistance = 10;

        fadeSprite = EvbeDex.Find.ChildByName(player.transform, "FadeSprite");
        rend = fadeSprite.GetComponent<SpriteRenderer>();

        centerEyeAnchor = EvbeDex.Find.ChildByName(cameraHolder.transform, "OVRCameraRig(Clone)/TrackingSpace/CenterEyeAnchor");
        // Parenting the fade sprite to the center eye keeps it in front of the view wherever the
        // player looks.
        fadeSprite.transform.parent = centerEyeAnchor.transform;

        chest = GameObject.Find("Chest");
        chestAnim = chest.GetComponent<Animator>();

        meter = GameObject.Find("Meter");
        meterRend = meter.GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;

        // The ray starts at the laser and runs along its forward; only the closest hit object is
        // acted on.
        Ray raymond = new Ray(laser.transform.position, laser.transform.forward);

        if (Physics.Raycast(raymond, out hit))
        {
            if (hit.collider.gameObject.name == "Node")
            {
                HighlightNode(hit.collider.gameObject);
                // The controller click, left control and the left mouse button all count as a
                // press.
                if (TButt.TBDaydreamController.GetButtonDown(TButt.TBAVRInputType.ClickButton) || Input.GetKeyDown(KeyCode.LeftControl) || Input.GetMouseButtonDown(0))
                {
                    MoveToNode();
                }
            }
            else
            {
                UnhighlightNode();
            }

            if (hit.collider.CompareTag("Pickupable"))
            {
                if (TButt.TBDaydreamController.GetButtonDown(TButt.TBAVRInputType.ClickButton) || Input.GetKeyDown(KeyCode.LeftControl) || Input.GetMouseButtonDown(0))
                {
                    PickUpObj(hit.collider.gameObject);
                }
            }

            if (hit.collider.gameObject.name == "Chest")
            {
                // The button and mouse checks test for being held, so the chest keeps filling
                // while the press is held.
                if (TButt.TBDaydreamController.GetButton(TButt.TBAVRInputType.ClickButton) || Input.GetKeyDown(KeyCode.LeftControl) || Input.GetMouseButton(0))
                {
                    OpeningChest();
                }
            }
        }

        // Any release drops the held object; chest progress resets only while the chest is still
        // closed.
        if (TButt.TBDaydreamController.GetButtonUp(TButt.TBAVRInputType.ClickButton) || Input.GetKeyUp(KeyCode.LeftControl) || Input.GetMouseButtonUp(0))
        {
            ReleaseObj();
            if (chestClosed)
            {
                ResetChestProgress();
            }
        }

        // The C key fills and resets the chest without regard to the ray.
        if (Input.GetKey(KeyCode.C))
        {
            OpeningChest();
        }

        if (Input.GetKeyUp(KeyCode.C))
        {
            ResetChestProgress();
        }
    }

    void HighlightNode(GameObject obj)
    {
        lastNodeHit = obj;
        // Remembers both the node and its highlight child; MoveToNode later uses lastNodeHit as
        // the destination.
        lastHightlight = EvbeDex.Find.ChildByName(obj.transform, "NodeHighlighted");
        lastHightlight.SetActive(true);
    }

    void UnhighlightNode()
    {
        if (lastHightlight != null)
        {
            lastHightlight.SetActive(false);
        }
    }

    void MoveToNode()
    {
        // The fade out, move and fade in are chained: FadeToBlack calls ChangePlayerPosition,
        // which starts FadeFromBlack.
        StartCoroutine("FadeToBlack");
    }

    void ChangePlayerPosition()
    {
        player.transform.position = lastNodeHit.transform.position;
        StartCoroutine("FadeFromBlack");
    }

    IEnumerator FadeToBlack()
    {
        fadeSprite.SetActive(true);
        // Alpha rises by 0.05 per frame, so it takes about 20 frames to reach black before the
        // move.
        for (float f = 0f; f < 1; f += 0.05f)
        {
            Color c = rend.color;
            c.a = f;
            rend.color = c;
            yield return null;
        }
        ChangePlayerPosition();
    }

    IEnumerator FadeFromBlack()
    {
        for (float f = 1f; f >= 0; f -= 0.05f)
        {
            Color c = rend.color;
            c.a = f;
            rend.color = c;
            yield return null;
        }
        fadeSprite.SetActive(false);
    }

    void PickUpObj(GameObject obj)
    {
        lastPickedupObj = obj;
        Rigidbody rb = lastPickedupObj.GetComponent<Rigidbody>();
        // Made kinematic so physics does not pull the object away while it rides on the
        // controller.
        rb.isKinematic = true;
        rb.velocity = Vector3.zero;
        lastPickedupObj.transform.parent = controllerObjParent.transform;
        // Held 0.1 units in front of the controller with its rotation matched, so the release
        // force points where the controller faces.
        lastPickedupObj.transform.localPosition = new Vector3(0f, 0f, 0.1f);
        lastPickedupObj.transform.localEulerAngles = Vector3.zero;
    }

    void ReleaseObj()
    {
        if (lastPickedupObj != null)
        {
            lastPickedupObj.transform.parent = null;
            Rigidbody rb = lastPickedupObj.GetComponent<Rigidbody>();
            rb.isKinematic = false;
            rb.AddRelativeForce(new Vector3(0, 0, releaseForce));
        }

        // Cleared even when nothing was held, so each release starts fresh.
        lastPickedupObj = null;
    }

    void OpeningChest()
    {
        if (chestClosed)
        {
            chestAnim.SetBool("Opening", true);
            currentChestProgress += Time.deltaTime * chestOpenRate;
            meter.SetActive(true);
            meterRend.material.SetFloat("_Progress", currentChestProgress);

            // For example, at 60 frames per second with a rate of 1, about 60 held frames reach 1.
            if (currentChestProgress >= 1f)
            {
                OpenChest();
            }
        }
    }

    void OpenChest()
    {
        meter.SetActive(false);
        chestClosed = false;
        chestAnim.SetTrigger("Open");

        // The lock pieces are detached and made dynamic, then thrown with a random force of 100 to
        // 300 per axis and a random torque of 200 to 400.
        GameObject lock1 = EvbeDex.Find.ChildByName(chest.transform, "Lid/Lock/LockGeo");
        GameObject lock2 = EvbeDex.Find.ChildByName(chest.transform, "Lid/Lock/ShackleGeo");
        lock1.transform.parent = null;
        lock2.transform.parent = null;

        Rigidbody rb0 = lock1.GetComponent<Rigidbody>();
        Rigidbody rb1 = lock2.GetComponent<Rigidbody>();
        rb0.isKinematic = false;
        rb1.isKinematic = false;

        rb0.AddRelativeForce(new Vector3(Random.Range(100f, 300f), Random.Range(100f, 300f), Random.Range(100f, 300f)));
        rb1.AddRelativeForce(new Vector3(Random.Range(100f, 300f), Random.Range(100f, 300f), Random.Range(100f, 300f)));
        rb0.AddTorque(new Vector3(Random.Range(200f, 300f), Random.Range(200f, 400f), Random.Range(200f, 300f)));
        rb1.AddTorque(new Vector3(Random.Range(200f, 300f), Random.Range(200f, 400f), Random.Range(200f, 300f)));
    }

    void ResetChestProgress()
    {
        chestAnim.SetBool("Opening", false);
        currentChestProgress = 0f;
        meter.SetActive(false);
    }
}
