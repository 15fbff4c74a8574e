// Stand-in for the VR SDK's laser pointer: keeps its distances; draws nothing.
using UnityEngine;

public class GvrLaserPointer : MonoBehaviour
{
    public float maxPointerDistance = 20f;
    public float defaultReticleDistance = 20f;
}
