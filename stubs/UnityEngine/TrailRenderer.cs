// Stand-in for the engine's TrailRenderer: keeps its trail time.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }
}
