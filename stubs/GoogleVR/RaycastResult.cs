// Stand-in for the engine's event-system raycast result: what the pointer is on, if anything.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector3 worldPosition;

        public bool isValid
        {
            get { return gameObject != null; }
        }
    }
}
