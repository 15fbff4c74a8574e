// Stand-in for the engine's BoxCollider: a box in the object's local space, turned and scaled with it.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Bounds are read from the current transform whether or not the collider is enabled and its
    /// object active, unlike the engine, which gives an empty box in those cases.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 worldCenter = m.MultiplyPoint3x4(center);
                Vector3 ex = m.MultiplyVector(new Vector3(size.x * 0.5f, 0f, 0f));
                Vector3 ey = m.MultiplyVector(new Vector3(0f, size.y * 0.5f, 0f));
                Vector3 ez = m.MultiplyVector(new Vector3(0f, 0f, size.z * 0.5f));
                Vector3 extents = new Vector3(
                    MathF.Abs(ex.x) + MathF.Abs(ey.x) + MathF.Abs(ez.x),
                    MathF.Abs(ex.y) + MathF.Abs(ey.y) + MathF.Abs(ez.y),
                    MathF.Abs(ex.z) + MathF.Abs(ey.z) + MathF.Abs(ez.z));
                return new Bounds(worldCenter, extents * 2f);
            }
        }

        // Slab test in the box's own space; the ray parameter is the same in both spaces.
        internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance)
        {
            distance = 0f;
            Matrix4x4 toLocal = transform.localToWorldMatrix.inverse;
            Vector3 o = toLocal.MultiplyPoint3x4(origin) - center;
            Vector3 d = toLocal.MultiplyVector(direction);
            Vector3 half = new Vector3(MathF.Abs(size.x), MathF.Abs(size.y), MathF.Abs(size.z)) * 0.5f;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            if (!Slab(o.x, d.x, half.x, ref enter, ref exit)
                || !Slab(o.y, d.y, half.y, ref enter, ref exit)
                || !Slab(o.z, d.z, half.z, ref enter, ref exit))
            {
                return false;
            }
            if (enter < 0f || enter > exit)
            {
                return false;
            }
            distance = enter;
            return true;
        }

        private static bool Slab(float o, float d, float half, ref float enter, ref float exit)
        {
            if (MathF.Abs(d) < 1e-12f)
            {
                return o >= -half && o <= half;
            }
            float t1 = (-half - o) / d;
            float t2 = (half - o) / d;
            enter = MathF.Max(enter, MathF.Min(t1, t2));
            exit = MathF.Min(exit, MathF.Max(t1, t2));
            return true;
        }
    }
}
