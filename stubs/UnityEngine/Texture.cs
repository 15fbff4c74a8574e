// Stand-in for the engine's Texture: image assets, which are not here.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
