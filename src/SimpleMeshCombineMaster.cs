/*
 * Unity component carrying one serialized boolean flag for lightmap UV generation, false by
 * default.
 */
using UnityEngine;

public class SimpleMeshCombineMaster : MonoBehaviour
{
    public bool generateLightmapUV = false;
}
