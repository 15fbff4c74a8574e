// Stand-in for the engine's OpaqueSortMode: only carried from a camera to the headset rig.
namespace UnityEngine.Rendering
{
    public enum OpaqueSortMode
    {
        Default = 0
    }
}
