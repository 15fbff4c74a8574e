// Stand-in for the engine's Rigidbody: forces change the velocities at once (mass 1); nothing moves it.
namespace UnityEngine
{
    /// <summary>
    /// Unity's ForceMode also has Acceleration and VelocityChange, but only these two exist here.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity = Vector3.zero;
        public Vector3 angularVelocity = Vector3.zero;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic)
            {
                velocity += Scaled(force, mode);
            }
        }

        public void AddRelativeForce(Vector3 force)
        {
            AddForce(transform.rotation * force, ForceMode.Force);
        }

        public void AddTorque(Vector3 torque)
        {
            AddTorque(torque, ForceMode.Force);
        }

        public void AddTorque(float x, float y, float z, ForceMode mode)
        {
            AddTorque(new Vector3(x, y, z), mode);
        }

        public void AddRelativeTorque(Vector3 torque)
        {
            AddTorque(transform.rotation * torque, ForceMode.Force);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            // Unity turns this torque into angular velocity through the inertia tensor, but here
            // the cross product is added unchanged.
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }

        private void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (!isKinematic)
            {
                angularVelocity += Scaled(torque, mode);
            }
        }

        // A continuous force acts over one physics step; an impulse acts at once.
        private static Vector3 Scaled(Vector3 force, ForceMode mode)
        {
            return mode == ForceMode.Force ? force * Time.fixedDeltaTime : force;
        }
    }
}
