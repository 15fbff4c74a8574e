/*
 * Sets up the sandbank scene and moves the player between nodes. Start places the camera holder
 * under the player, finds the controller visual and laser, attaches the fade sprite to the eye
 * anchor and spawns the player's ship prefab. It also makes BackToShipCollider load the captain's
 * cabin when clicked. MoveToNode chains FadeToBlack, ChangePlayerPosition and FadeFromBlack as
 * coroutines, so the player moves while the view is dark.
 */
using System.Collections;
using UnityEngine;

public class SandbankLogic : EvbeDex.SingletonBehavior<SandbankLogic> {

    public GameObject goBackGui;
    public Transform startPosition;
    public TetraPlayerShipId defaultPlayerShip;

    [HideInInspector]
    public GameObject controllerObjParent;
    [HideInInspector]
    public GameObject player;

    GameObject cameraHolder;
    GameObject controllerHolder;
    GameObject laser;
    GameObject fadeSprite;
    SpriteRenderer rend;
    GameObject centerEyeAnchor;
    GvrLaserPointer laserPointer;
    GameObject lastNodeHit;

    void Start () {
        cameraHolder = GameObject.Find("CameraHolder");
        player = EvbeDex.Find.ChildByName(this, "Player");
        // With the camera under the player, moving the player also moves the view.
        cameraHolder.transform.parent = player.transform;

        // Found by its scene name, so the controller pointer clone must exist before this Start
        // runs.
        controllerHolder = GameObject.Find("GvrControllerPointer(Clone)");
        controllerObjParent = EvbeDex.Find.ChildByName(controllerHolder.transform, "ControllerVisual");

        laser = EvbeDex.Find.ChildByName(controllerHolder.transform, "Laser");
        laserPointer = laser.GetComponent<GvrLaserPointer>();
        // The laser reaches 30 units.
        laserPointer.maxPointerDistance = 30f;

        fadeSprite = EvbeDex.Find.ChildByName(player.transform, "FadeSprite");
        rend = fadeSprite.GetComponent<SpriteRenderer>();

        centerEyeAnchor = EvbeDex.Find.ChildByName(cameraHolder.transform, "OVRCameraRig(Clone)/TrackingSpace/CenterEyeAnchor");

        // Parented to the eye anchor so the fade sprite stays in front of the view wherever the
        // head turns.
        fadeSprite.transform.parent = centerEyeAnchor.transform;
        
        string tetraPlayerShipIdStr = GameData.session.PlayerShipId.ToString();
        // Uses defaultPlayerShip when the session id prints as empty; Enum.Parse then turns the
        // name back into a TetraPlayerShipId.
        if (tetraPlayerShipIdStr.Equals(string.Empty))
        {
            tetraPlayerShipIdStr = defaultPlayerShip.ToString();
        }
        TetraPlayerShipId tetraPlayerShipId =
                    (TetraPlayerShipId)System.Enum.Parse(typeof(TetraPlayerShipId), tetraPlayerShipIdStr);
        
        var playerShipPrefabName = GameData.PlayerShips[tetraPlayerShipId].prefabName;
        // Loads the prefab by the name stored in GameData.PlayerShips from Resources and places it
        // under ShipPosition.
        GameObject tetraShipPrefab = Instantiate(Resources.Load<GameObject>(playerShipPrefabName), EvbeDex.Find.ChildByName(this, "ShipPosition").transform);

        GameObject backToShipCollider = EvbeDex.Find.ChildByName(this, "BackToShipCollider");
        InteractiveObject interactiveObject = backToShipCollider.AddComponent<InteractiveObject>();
        interactiveObject.selectionMode = InteractiveObject.SelectionMode.SelectWhenClicked;
        interactiveObject.setSelectionState = delegate (InteractiveObject.SelectionState state)
        {
            if (state == InteractiveObject.SelectionState.Idle)
                goBackGui.SetActive(false);
            else if (state == InteractiveObject.SelectionState.Highlighted)
                goBackGui.SetActive(true);
            else if (state == InteractiveObject.SelectionState.Selected)
            {
                GoBackToShip();
            }
        };

        // The player's position is set last, after the camera holder is already under the player.
        player.transform.position = startPosition.position;
    }

    public void MoveToNode(GameObject node)
    {
        EvbeDex.SingleInstanceBehavior<SandbankSounds>.Instance.OnTeleport();
        lastNodeHit = node;
        // Coroutines started by name must match the method names. A second call during a fade
        // replaces lastNodeHit and runs a second coroutine alongside the first.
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

        // Alpha rises by 0.05 each frame from 0 to just under 1, taking about 20 frames, before
        // the move.
        for (float i = 0f; i < 1f; i = i + 0.05f)
        {
            Color tempColor = rend.color;
            tempColor.a = i;
            rend.color = tempColor;
            yield return null;
        }
        ChangePlayerPosition();
    }

    IEnumerator FadeFromBlack()
    {
        // Alpha falls by 0.05 each frame over about 20 frames, then the sprite is hidden.
        for (float i = 1f; i >= 0f; i = i - 0.05f)
        {
            Color tempColor = rend.color;
            tempColor.a = i;
            rend.color = tempColor;
            yield return null;
        }
        fadeSprite.SetActive(false);
    }

    void GoBackToShip()
    {
        TetraScenes.LoadCaptainsCabin();
    }
}
