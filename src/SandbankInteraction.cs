/*
 * Drives pointer interaction for the sandbank scene through one ObjectInteraction. Awake builds it
 * around the GvrPointerPhysicsRaycaster on this object and computes the layer masks. Start enables
 * it and limits pointer and interaction raycasts to the Default layer, Update processes it each
 * frame, and OnDestroy disables it. It also tracks the currently selected SandbankNode.
 */
using UnityEngine;

public class SandbankInteraction : EvbeDex.SingleInstanceBehavior<SandbankInteraction> {

	LayerMask wantedLayersMask;
	LayerMask unwantedLayersMask;

	GameObject roomHighlight;
	GvrPointerPhysicsRaycaster pointerRaycaster;
	ObjectInteraction objectInteraction;
	SandbankNode selectedNode;

	// Use this for initialization
	void Start () {
		objectInteraction.Enable ();
		RaycastAgainstDefault ();
	}

	public override void Awake() {
		base.Awake ();
		// A single-bit mask for the Default layer.
		wantedLayersMask = 1 << LayerMask.NameToLayer("Default");
		unwantedLayersMask = 1 << LayerMask.NameToLayer("Nothing");
		pointerRaycaster = EvbeDex.Find.ComponentOnGameObject<GvrPointerPhysicsRaycaster>(this);
		// Created in Awake so that Start, which runs later, can enable it.
		objectInteraction = new ObjectInteraction (pointerRaycaster);
	}

	public override void OnDestroy() {
		base.OnDestroy ();
		objectInteraction.Disable ();
	}

	// Update is called once per frame
	void Update () {		
		objectInteraction.Process ();
		DebugUpdate ();
	}

	void DebugUpdate() {
	}

	public void SelectNode(SandbankNode node) {
		selectedNode = node;
	}

	public void DeselectNode(SandbankNode node) {
		// Only the currently selected node can clear the selection, so a late deselect from
		// another node leaves it unchanged.
		if (node == selectedNode) {
			Debug.LogFormat ("Deselected member {0}", node);
			selectedNode = null;
		}
	}

	void RaycastAgainstDefault() {
		objectInteraction.SetPointerLayerMask (wantedLayersMask, unwantedLayersMask);
		objectInteraction.SetInteractionLayerMask (wantedLayersMask, unwantedLayersMask);
	}
}
