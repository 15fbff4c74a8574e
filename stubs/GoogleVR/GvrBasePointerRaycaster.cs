// Stand-in for the VR SDK's pointer raycaster: its ray runs along its own transform.
using UnityEngine;

public class GvrBasePointerRaycaster : MonoBehaviour
{
    public GvrBasePointer.PointerRay GetLastRay()
    {
        return new GvrBasePointer.PointerRay { ray = new Ray(transform.position, transform.forward) };
    }
}
