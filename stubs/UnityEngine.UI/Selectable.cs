// Stand-in for the engine's UI Selectable: keeps whether it can be used.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }
}
