// Stand-in for the engine's Rect: a 2D rectangle, of which only the width is kept.
namespace UnityEngine
{
    public struct Rect
    {
        public float width;

        public Rect(float x, float y, float width, float height)
        {
            this.width = width;
        }
    }
}
