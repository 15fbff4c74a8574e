// Stand-in for the headset renderer plug-in's mesh renderer; the files only find and destroy it.
using UnityEngine;

namespace daydreamrenderer
{
    public class DaydreamMeshRenderer : MonoBehaviour
    {
    }
}
