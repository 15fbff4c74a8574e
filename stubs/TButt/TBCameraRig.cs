// Stand-in for the VR input plug-in's camera rig: holds the scene camera under a centre transform.
using UnityEngine;
using UnityEngine.Rendering;

namespace TButt
{
    public class TBCameraRig : MonoBehaviour
    {
        public static TBCameraRig instance { get; private set; }

        public GameObject StandardCamera;
        public CameraClearFlags clearFlags;
        public int cullingMask;
        public float nearClipPlane;
        public float farClipPlane;
        public Color backgroundColor;
        public bool useOcclusionCulling;
        public OpaqueSortMode sortMode;
        public bool isStandingExperience;

        private Transform center;

        private void Awake()
        {
            instance = this;
            center = new GameObject("Center").transform;
            center.SetParent(transform, false);
            // The camera moves with the rig, as the head does.
            if (StandardCamera != null)
            {
                StandardCamera.transform.SetParent(center);
            }
        }

        public Transform GetTBCenter()
        {
            return center;
        }

        public GameObject GetActiveCameraObject()
        {
            return StandardCamera;
        }
    }
}
