/*
 * Runs an ObjectInteraction for the assigned raycaster: created and enabled in Start, processed
 * every frame, disabled on destroy.
 */
using UnityEngine;

public class TempObjectInteraction : MonoBehaviour {

	public GvrPointerPhysicsRaycaster raycaster;

	ObjectInteraction oi;

	void Start () {
		oi = new ObjectInteraction (raycaster);
		oi.Enable ();
	}

	void OnDestroy() {
		oi.Disable ();
	}

	void Update () {
		oi.Process ();
	}
}
