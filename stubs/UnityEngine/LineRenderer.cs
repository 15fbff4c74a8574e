// Stand-in for the engine's LineRenderer: keeps its points and colours.
using System;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, this.positions, Math.Min(positions.Length, this.positions.Length));
        }
    }
}
