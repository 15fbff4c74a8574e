// Stand-in for the engine's Camera: keeps its settings and renders nothing.
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Only the Skybox clear flag exists here, and Camera.main falls back to an untagged camera
    /// where the engine gives null.
    /// </summary>
    public enum CameraClearFlags
    {
        Skybox = 1
    }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public bool useOcclusionCulling = true;
        public OpaqueSortMode opaqueSortMode = OpaqueSortMode.Default;

        // The first enabled camera tagged MainCamera; failing that, the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (!camera.enabled)
                    {
                        continue;
                    }
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                    if (first == null)
                    {
                        first = camera;
                    }
                }
                return first;
            }
        }
    }
}
