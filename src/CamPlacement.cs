/*
 * Moves the object named CameraHolder onto the position of the object named CameraPosition once,
 * at Start, and logs both transforms it found.
 */
using UnityEngine;

public class CamPlacement : MonoBehaviour {

    private Transform camHolder;
    private Transform camPosition;

	// Use this for initialization
	void Start () {
        camHolder = GameObject.Find("CameraHolder").transform;
        camPosition = GameObject.Find("CameraPosition").transform;
        Debug.Log("camHolder: " + camHolder);
        Debug.Log("camPosition: " + camPosition);
        MoveCamToPosition();
	}

    void MoveCamToPosition()
    {
        camHolder.position = camPosition.position;
    }

}
