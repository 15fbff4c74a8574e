// Stand-in for the engine's Sprite: image assets, which are not here.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
