// Stand-in for the engine's Mesh and MeshFilter: keeps the vertices set on it.
namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] vertexArray = new Vector3[0];

        // The engine hands out copies, so callers can change the array and set it back.
        public Vector3[] vertices
        {
            get { return (Vector3[])vertexArray.Clone(); }
            set { vertexArray = (Vector3[])value.Clone(); }
        }

        public void RecalculateNormals()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }
}
