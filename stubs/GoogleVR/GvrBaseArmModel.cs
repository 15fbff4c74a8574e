// Stand-in for the VR SDK's arm model: where the controller and its pointer sit relative to the head.
using UnityEngine;

public abstract class GvrBaseArmModel : MonoBehaviour
{
    public abstract Vector3 ControllerPositionFromHead { get; }
    public abstract Quaternion ControllerRotationFromHead { get; }
    public abstract Vector3 PointerPositionFromController { get; }
    public abstract Quaternion PointerRotationFromController { get; }
    public abstract float PreferredAlpha { get; }
    public abstract float TooltipAlphaValue { get; }
}
