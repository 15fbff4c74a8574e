// Stand-in for the text-mesh plug-in's legacy sprite entry: a named sprite.
using UnityEngine;

namespace TMPro
{
    public class TMP_Sprite
    {
        public string name;
        public Sprite sprite;
    }
}
