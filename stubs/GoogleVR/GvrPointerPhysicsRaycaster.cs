// Stand-in for the VR SDK's physics pointer raycaster: keeps the layers it may hit.
using UnityEngine;

public class GvrPointerPhysicsRaycaster : GvrBasePointerRaycaster
{
    // All layers, as the SDK starts.
    public LayerMask eventMask = -1;
}
