// Stand-in for the VR SDK's laser visual; the files only find it.
using UnityEngine;

public class GvrLaserVisual : MonoBehaviour
{
}
