/*
 * Lets the player grab an object with the controller and throw it on release. A Selected state
 * parents the object to the controller visual as a kinematic body. Deselection unparents it, makes
 * it dynamic again and pushes it along its forward axis with releaseForce.
 */
using UnityEngine;

public class PickUpAndThrowObject : MonoBehaviour {

	bool pickedUp = false;
	/// <summary>
	/// Force applied along the object's local z when it is thrown.
	/// </summary>
	float releaseForce = 500f;

	// Use this for initialization
	void Start () {
		GameObject highlight = EvbeDex.Find.ChildByName (this, "Highlighted");
		InteractiveObject interactiveObject = this.gameObject.AddComponent<InteractiveObject> ();
		interactiveObject.selectionMode = InteractiveObject.SelectionMode.SelectWhenButtonHeld;
		interactiveObject.setSelectionState = delegate (InteractiveObject.SelectionState state) {
			if (state == InteractiveObject.SelectionState.Idle)
				highlight.SetActive (false);
			else if (state == InteractiveObject.SelectionState.Highlighted)
            {
                highlight.SetActive(true);
                EvbeDex.SingleInstanceBehavior<SandbankSounds>.Instance.OnCoconutHover();
            }                
			else if (state == InteractiveObject.SelectionState.Selected) {
				highlight.SetActive (false);
				PickMeUp ();
			}
		};

		interactiveObject.onDeselect = delegate() {
			highlight.SetActive (false);
			// pickedUp keeps a deselect from throwing an object that was never grabbed.
			if (pickedUp)
				ThrowMe();
		};
	}

	void PickMeUp() {
        EvbeDex.SingleInstanceBehavior<SandbankSounds>.Instance.OnCoconutPickUp();
        Rigidbody rb = GetComponent<Rigidbody> ();
		rb.isKinematic = true;
		// The body is kinematic while held, and clearing velocity drops any motion it had before
		// the grab.
		rb.velocity = Vector3.zero;
		transform.parent = EvbeDex.SingletonBehavior<SandbankLogic>.Instance.controllerObjParent.transform;
		transform.localPosition = new Vector3 (0, 0, 0.1f);
		// Zero local rotation under the controller visual makes the object's forward match the
		// controller's forward.
		transform.localEulerAngles = Vector3.zero;
		pickedUp = true;
	}

	void ThrowMe() {
		if (pickedUp) {
			EvbeDex.SingleInstanceBehavior<SandbankSounds>.Instance.OnCoconutThrow();
            transform.parent = null;
			Rigidbody rb = GetComponent<Rigidbody> ();
			rb.isKinematic = false;
			// After unparenting, the object keeps the controller's last world rotation, so the
			// push along local z goes where the controller pointed.
			rb.AddRelativeForce (new Vector3 (0, 0, releaseForce));
			pickedUp = false;
		}
	}
}
