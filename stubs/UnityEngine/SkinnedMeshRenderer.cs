// Stand-in for the engine's SkinnedMeshRenderer: keeps its blend shape weights.
using System.Collections.Generic;

namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();

        public void SetBlendShapeWeight(int index, float value)
        {
            blendShapeWeights[index] = value;
        }
    }
}
