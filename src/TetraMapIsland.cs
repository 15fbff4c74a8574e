/*
 * Stores one collision radius value, limited to 0–1 in the Inspector.
 */
using EvbeDex;
using UnityEngine;

public class TetraMapIsland : MonoBehaviour
{
    [Range(0, 1)] 
    public float broadPhaseCollisionRadius;
}
