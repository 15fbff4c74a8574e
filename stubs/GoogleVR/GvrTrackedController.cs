// Stand-in for the VR SDK's tracked controller: keeps the arm model it uses.
using UnityEngine;

public class GvrTrackedController : MonoBehaviour
{
    public GvrBaseArmModel ArmModel { get; set; }
}
