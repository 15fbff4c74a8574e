// Stand-in for the text-mesh plug-in's sprite sheet: a list of named sprites.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public class TMP_SpriteAsset : ScriptableObject
    {
        public List<TMP_Sprite> spriteInfoList = new List<TMP_Sprite>();

        /// <summary>
        /// Returns -1 when no sprite has that name.
        /// </summary>
        public int GetSpriteIndexFromName(string name)
        {
            return spriteInfoList.FindIndex(s => s.name == name);
        }
    }
}
