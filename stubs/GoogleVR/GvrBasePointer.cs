// Stand-in for the VR SDK's pointer: holds what it points at, which a caller sets; nothing is cast.
using UnityEngine;
using UnityEngine.EventSystems;

public class GvrBasePointer
{
    public struct PointerRay
    {
        public Ray ray;
    }

    public RaycastResult CurrentRaycastResult { get; set; }
}
