// Stand-in for the engine's SpriteRenderer: keeps its sprite and colour.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }
}
