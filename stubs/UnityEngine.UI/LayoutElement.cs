// Stand-in for the engine's UI LayoutElement: keeps its minimum height; lays nothing out.
namespace UnityEngine.UI
{
    public class LayoutElement : MonoBehaviour
    {
        // -1 is the engine's "not set".
        public float minHeight = -1f;
    }
}
