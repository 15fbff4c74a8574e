// Stand-in for the engine's Gizmos: editor drawing, which does nothing here.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
