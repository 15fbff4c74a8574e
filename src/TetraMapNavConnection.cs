/*
 * Links two nav points; Create collects these from the map prefab.
 */
using EvbeDex;
using UnityEngine;

[RequireComponent(typeof(TetraMapNavConnectionGfx))]
public class TetraMapNavConnection : MonoBehaviour
{
    public uint hash;

    public TetraMapNavPoint p0;
    public TetraMapNavPoint p1;
}
