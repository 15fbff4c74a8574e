// Stand-in for the engine's MeshRenderer: a Renderer that draws nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
