// Stand-in for the engine's MaterialPropertyBlock: keeps per-renderer colour and float overrides.
using System.Collections.Generic;

namespace UnityEngine
{
    public class MaterialPropertyBlock
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        public void SetFloat(int nameID, float value)
        {
            floats[nameID] = value;
        }

        public void SetColor(int nameID, Color value)
        {
            colors[nameID] = value;
        }
    }
}
