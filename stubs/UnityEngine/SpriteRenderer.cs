// Stand-in for the engine's SpriteRenderer: keeps its colour.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }
}
