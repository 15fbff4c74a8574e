// Stand-in for the engine's LayerMask: the engine's built-in layers plus the game's, numbered on first use.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Project layers that the scenes would define; any other name is unknown (-1), as in the engine.
        private static readonly string[] ProjectLayers =
        {
            "Enemy", "IgnorePointerRay", "Player", "SelectableObject", "Ship", "ShipRoom",
        };

        private static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };

        private static int nextLayer = 8;

        private int mask;

        /// <summary>
        /// This is read-only in this stub, whereas Unity's value also has a setter.
        /// </summary>
        public int value
        {
            get { return mask; }
        }

        public static int NameToLayer(string layerName)
        {
            lock (Layers)
            {
                int layer;
                if (Layers.TryGetValue(layerName, out layer))
                {
                    return layer;
                }
                if (System.Array.IndexOf(ProjectLayers, layerName) < 0 || nextLayer > 31)
                {
                    return -1;
                }
                Layers[layerName] = nextLayer;
                // The number depends on which game layer is asked for first, unlike Unity, where
                // the project settings fix it.
                return nextLayer++;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            int result = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer != -1)
                {
                    result |= 1 << layer;
                }
            }
            return result;
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask result = new LayerMask();
            result.mask = intVal;
            return result;
        }
    }
}
