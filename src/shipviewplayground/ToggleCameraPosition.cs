/*
 * Debug camera helper. Each release of the Daydream app button moves the camera 0.1 units further
 * back from its starting position, wrapping after six steps.
 */
using UnityEngine;

namespace shipviewplayground
{
    public class ToggleCameraPosition : MonoBehaviour
    {
        private Vector3 cameraPos;
        private int index;
        private void Awake()
        {
            cameraPos = transform.position;
        }

        void Start()
        {
            TButt.TBDaydreamController.instance.OnAppButtonUp += OnAppButtonClicked;
        }

        private void OnAppButtonClicked()
        {
            index++;
            // The index cycles from 0 to 5, so the largest offset is -0.5.
            if (index > 5) {
                index = 0;
            }

            transform.position = cameraPos + new Vector3(0, 0, -0.1f * index);
            DebugText.Print("Camera at offset " + -0.1f * index);
        }


        void OnDestroy()
        {
            // Unsubscribes the handler that was added in Start.
            TButt.TBDaydreamController.instance.OnAppButtonUp -= OnAppButtonClicked;

        }
    }
}
