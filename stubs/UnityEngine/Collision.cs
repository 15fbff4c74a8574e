// Stand-in for the engine's Collision and ContactPoint: made by whoever sends a collision message.
namespace UnityEngine
{
    /// <summary>
    /// Contacts hold only a point and the other collider, unlike the engine's fuller ContactPoint.
    /// </summary>
    public struct ContactPoint
    {
        public ContactPoint(Vector3 point, Collider otherCollider)
        {
            this.point = point;
            this.otherCollider = otherCollider;
        }

        public Vector3 point { get; }
        public Collider otherCollider { get; }
    }

    public class Collision
    {
        public Collision(Collider collider, params ContactPoint[] contacts)
        {
            this.collider = collider;
            this.contacts = contacts;
        }

        public Collider collider { get; }
        public ContactPoint[] contacts { get; }

        public GameObject gameObject
        {
            get { return collider != null ? collider.gameObject : null; }
        }
    }
}
