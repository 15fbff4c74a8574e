// Stand-in for the engine's SphereCollider: a sphere scaled by the largest axis of the object's scale.
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        private float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return MathF.Abs(radius) * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float r = WorldRadius;
                return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
            }
        }

        internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance)
        {
            distance = 0f;
            float r = WorldRadius;
            Vector3 toOrigin = origin - transform.TransformPoint(center);
            float c = toOrigin.sqrMagnitude - r * r;
            if (c <= 0f)
            {
                return false;
            }
            float b = Vector3.Dot(toOrigin, direction);
            float discriminant = b * b - c;
            if (b > 0f || discriminant < 0f)
            {
                return false;
            }
            distance = -b - MathF.Sqrt(discriminant);
            return true;
        }
    }
}
