// Stand-in for the engine's CanvasGroup: keeps its alpha.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
