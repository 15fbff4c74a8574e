// Stand-in for the engine's Renderer: keeps its material and lightmap values and draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
        public int realtimeLightmapIndex = -1;
        public Vector4 realtimeLightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
        private Material shared;
        private bool ownsMaterial;

        public Material sharedMaterial
        {
            get { return shared; }
            set
            {
                shared = value;
                ownsMaterial = false;
            }
        }

        // The first read gives this renderer its own copy, as the engine does; with no material
        // there is a blank one, since the scene's art is not here.
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    shared = shared != null ? new Material(shared) : new Material((Shader)null);
                    ownsMaterial = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                ownsMaterial = true;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
        }
    }
}
