// Stand-in for the engine's TextMesh: keeps its text and layout values.
namespace UnityEngine
{
    public enum TextAnchor
    {
        LowerCenter = 7
    }

    public class TextMesh : Component
    {
        public string text;
        public TextAnchor anchor;
        public float characterSize = 1f;
    }
}
