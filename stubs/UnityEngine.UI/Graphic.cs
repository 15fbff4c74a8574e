// Stand-in for the engine's UI Graphic: keeps its colour (alpha included); draws nothing.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }
}
