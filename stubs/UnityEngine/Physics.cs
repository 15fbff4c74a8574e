// Stand-in for the engine's Physics: no world; rays are tested against the enabled colliders of active objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        Collide = 2
    }

    public static class Physics
    {
        // Every layer but "Ignore Raycast", as the engine's default.
        private const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask);
            if (hits.Count == 0)
            {
                return false;
            }
            hitInfo = hits[0];
            return true;
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask);
            // queryTriggerInteraction is ignored in this stub, whereas Unity uses it to decide
            // whether trigger colliders are hit; the results here also come nearest first, while
            // Unity leaves their order undefined.
            int count = System.Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++)
            {
                results[i] = hits[i];
            }
            return count;
        }

        // All hits along the ray, nearest first.
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return hits;
            }
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                float distance;
                if (collider.Intersect(origin, dir, out distance) && distance <= maxDistance)
                {
                    RaycastHit hit = new RaycastHit();
                    hit.point = origin + dir * distance;
                    hit.distance = distance;
                    hit.collider = collider;
                    hits.Add(hit);
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
    }
}
