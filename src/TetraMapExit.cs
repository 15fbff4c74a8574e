/*
 * Marker on exit points; Create deactivates it when a map should have no exit.
 */
using EvbeDex;
using UnityEngine;

[DisallowMultipleComponent]
public class TetraMapExit : MonoBehaviour
{
}
