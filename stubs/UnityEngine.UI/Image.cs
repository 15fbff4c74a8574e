// Stand-in for the engine's UI Image: keeps the sprite it shows.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
