// Stand-in for the engine's Collider: a shape that the stand-in raycast can test; no physics world.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public abstract Bounds bounds { get; }

        // Distance along a normalized world ray to where it enters the shape; false if it misses or starts inside.
        internal abstract bool Intersect(Vector3 origin, Vector3 direction, out float distance);
    }
}
