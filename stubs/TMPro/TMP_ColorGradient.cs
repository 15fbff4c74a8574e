// Stand-in for the text-mesh plug-in's colour gradient asset; the files only hand it around.
using UnityEngine;

namespace TMPro
{
    public class TMP_ColorGradient : ScriptableObject
    {
    }
}
