/*
 * Turns pointer aim and controller button presses into highlight, hover, selection and click calls
 * on InteractiveObjects. Each Process call reads the pointer's current raycast result: a hit with
 * InteractionIgnore on or above it marks the frame as ignored, otherwise a second raycast picks
 * the InteractiveObject whose collider center lies closest to the aim. The button handlers
 * subscribed by Enable act on the highlighted and selected objects Process leaves behind.
 */
using UnityEngine;

using TButt;

public class ObjectInteraction
{
    public bool IsEnabled { get; private set; }

    // selectableObjectMask determines which objects are "selectable" and interactible. By default it only
    // contains the "SelectableObject" layer.
    LayerMask selectableObjectMask;

    InteractiveObject highlightedObject;
    InteractiveObject selectedObject;

    InteractiveObject hoverObject;

    public ObjectInteraction(GvrPointerPhysicsRaycaster pointerRaycaster)
    {
        LayerMask interactableObjectsLayerMask = 1 << LayerMask.NameToLayer("SelectableObject");
        selectableObjectMask = interactableObjectsLayerMask;
        this.pointerRaycaster = pointerRaycaster;
    }

    GvrPointerPhysicsRaycaster pointerRaycaster;

    public void Enable()
    {
        IsEnabled = true;

        var daydream = TBDaydreamController.instance;
        daydream.OnClickButtonDown += OnButtonDown;
        daydream.OnClickButtonUp += OnButtonUp;
    }

    public void Disable()
    {
        IsEnabled = false;

        var daydream = TBDaydreamController.instance;
        daydream.OnClickButtonUp -= OnButtonUp;
        daydream.OnClickButtonDown -= OnButtonDown;

        ClearHoverStatus();
    }

    /// <summary>
    /// Disabled layers are cleared before enabled ones are set, so a layer in both masks ends up
    /// enabled; e.g. enable 0b0110 and disable 0b0011 on mask 0b0001 give 0b0110.
    /// </summary>
    public void SetPointerLayerMask(LayerMask layersToEnable, LayerMask layersToDisable)
    {
        pointerRaycaster.eventMask &= ~layersToDisable; // Set all bits to NOT include certain layers
        pointerRaycaster.eventMask |= layersToEnable;   // Flip the bits to include certain layers
    }

    /// <summary>
    /// Based on the previous selectable mask, not on the raycaster's current event mask.
    /// </summary>
    public void SetInteractionLayerMask(LayerMask layersToEnable, LayerMask layersToDisable)
    {
        // Clear the layers to disable, then include the layers to enable
        selectableObjectMask = (selectableObjectMask & ~layersToDisable) | layersToEnable;
    }

    public void Process()
    {
        if (!IsEnabled)
        {
            return;
        }

        InteractiveObject pointedObject = null;
        // Reset on every call; the button handlers read the value left by the latest Process.
        ignoreInteraction = false;

        var result = GvrPointerInputModule.Pointer.CurrentRaycastResult;
        if (result.isValid)
        {
            // Hit something. May be an IO, may just be a floor or something.
            if (result.gameObject.GetComponentInParent<InteractionIgnore>() != null)
            {
                ignoreInteraction = true;
                ClearHoverStatus();
            }
            else
            {
                pointedObject = GetPointedObject(result.worldPosition);
            }
        }

        // States are sent only when the pointed object changes, so keeping the aim on one object
        // does not repeat them.
        if (this.highlightedObject != pointedObject)
        {
            HoverOnObject(pointedObject);

            // The selected object keeps its Selected state when the pointer leaves or reaches it,
            // instead of being reset to Unselected or Highlighted.
            if (this.highlightedObject != null && this.highlightedObject != this.selectedObject)
            {
                this.highlightedObject.setSelectionState(InteractiveObject.SelectionState.Unselected);
            }
            if (pointedObject != null && pointedObject != this.selectedObject)
            {
                pointedObject.setSelectionState(InteractiveObject.SelectionState.Highlighted);
            }
            this.highlightedObject = pointedObject;
        }
    }

    // here is where the "interaction" with each object is happening
    void OnButtonDown()
    {
        if (ignoreInteraction)
            return;

        if (this.selectedObject != null && this.highlightedObject == this.selectedObject)
        {
            // Nothing to do, the user is already interacting with the selected
            // object.
            return;
        }
        if (this.highlightedObject == null)
        {
            // Nothing to do, no interaction TO DO.
            return;
        }
        // Only hold-to-select objects react on press; clicks and SelectWhenClicked are handled on
        // release.
        if (this.highlightedObject.selectionMode ==
            InteractiveObject.SelectionMode.SelectWhenButtonHeld)
        {
            this.SelectHighlightedObject();
        }
    }

    void OnButtonUp()
    {
        if (ignoreInteraction)
            return;

        // On release, a hold-to-select object is always deselected, and any other selected object
        // only when the release happens while pointing at nothing.
        if (this.selectedObject != null)
        {
            if (this.selectedObject.selectionMode ==
                InteractiveObject.SelectionMode.SelectWhenButtonHeld)
            {
                this.Deselect();
            }
            else if (this.highlightedObject == null)
            {
                this.Deselect();
            }
        }

        if (this.highlightedObject != null)
        {
            // Every release over a highlighted object fires onClicked, whatever its mode; a
            // GuiButton in ActAsButton mode is clicked here but never selected.
            this.highlightedObject.onClicked();
            if (this.highlightedObject.selectionMode == InteractiveObject.SelectionMode.SelectWhenClicked)
            {
                this.SelectHighlightedObject();
            }
        }
    }

    /// <summary>
    /// Callers check that highlightedObject is non-null first, since it becomes the selection
    /// without a null test.
    /// </summary>
    void SelectHighlightedObject()
    {
        if (this.highlightedObject == this.selectedObject)
        {
            // Nothing to do.
            return;
        }

        if (this.selectedObject != null)
        {
            this.selectedObject.setSelectionState(
                InteractiveObject.SelectionState.Unselected);
            if (this.selectedObject == null)
            {
                Debug.LogWarningFormat("selectedObject {0} no longer non-null after setSelectionState", this.selectedObject);
            }
            this.selectedObject.onDeselect();
        }

        this.selectedObject = this.highlightedObject;
        this.selectedObject.setSelectionState(
            InteractiveObject.SelectionState.Selected);
        this.selectedObject.onSelect();
    }

    /// <summary>
    /// Expects a current selection, which is dereferenced without a null check; the callers in
    /// OnButtonUp test it first.
    /// </summary>
    public void Deselect()
    {
        this.selectedObject.setSelectionState(
            InteractiveObject.SelectionState.Unselected);
        this.selectedObject.onDeselect();
        this.selectedObject = null;
    }

    InteractiveObject GetPointedObject(Vector3 reticlePosition)
    {
        // The ray starts at the camera rig's center and runs through the reticle point, not along
        // the pointer's own ray.
        var cam = TBCameraRig.instance;
        var rigCenter = cam.GetTBCenter();

        var origin = rigCenter.position;
        var crosshair = reticlePosition;
        var dir = (crosshair - origin).normalized;

        Debug.DrawLine(origin, crosshair, Color.magenta);

        // Casting a Raycast with infinite length, triggers included
        var numHits = Physics.RaycastNonAlloc(origin, dir, raycastHits, Mathf.Infinity, this.selectableObjectMask.value, QueryTriggerInteraction.Collide);

        // Going through raycastHits we potentially got from the Raycast.
        InteractiveObject newPointedObject = null;
        float bestDot = float.NegativeInfinity;

        for (int i = 0; i < numHits; i++)
        {
            var t = raycastHits[i].transform;

            var io = t.GetComponentInParent<InteractiveObject>();
            if (io == null)
            {
                continue;
            }

            var colliderCenter = raycastHits[i].collider.bounds.center;
            // Dot of two unit vectors: 1 when the collider's center lies on the ray, smaller the
            // further it sits off it.
            var curDot = Vector3.Dot((colliderCenter - origin).normalized, dir);
            if (io == this.highlightedObject)
            {
                // A small bonus on the current highlight's score keeps it through near ties; e.g.
                // 0.9995 becomes 0.9996, ahead of another hit at 0.99955.
                curDot += selectedObjectHighlightBias;
            }

            EvbeDex.BestMatch.UpdateIfGreater(ref newPointedObject, ref bestDot, io, curDot);
        }

        return newPointedObject;
    }

    void ClearHoverStatus()
    {
        if (hoverObject != null && hoverObject.setHoverState != null) {
            hoverObject.setHoverState(false);
        }
        hoverObject = null;
    }

    /// <summary>
    /// Clears the previous hover only when the object changes; the new object, if any, is sent true
    /// even when already hovered.
    /// </summary>
    void HoverOnObject(InteractiveObject io) {
        if (io != hoverObject) {
            ClearHoverStatus();
        }
        if (io != null && io.setHoverState != null) {
            io.setHoverState(true);
        }
        hoverObject = io;
    }

    /// <summary>
    /// Reused buffer for the selection raycast; hits beyond its 8 slots are not reported by
    /// RaycastNonAlloc.
    /// </summary>
    RaycastHit[] raycastHits = new RaycastHit[8];

    private const float selectedObjectHighlightBias = 0.0001f;
    bool ignoreInteraction = false;
}
