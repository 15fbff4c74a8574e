/*
 * Map root component; Create reads its mapType to choose ship and POI rules.
 */
using EvbeDex;
using UnityEngine;

public class TetraMap : MonoBehaviour
{
    public uint hash;
    public TetraMapType mapType;
}
