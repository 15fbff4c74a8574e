// Stand-in for the VR input plug-in's controller: buttons are up unless a caller presses them,
// and read as up, raising no events, while disableInteractions is set.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TButt
{
    public class TBDaydreamController
    {
        public static readonly TBDaydreamController instance = new TBDaydreamController();

        public static bool disableInteractions;

        private static readonly HashSet<TBAVRInputType> held = new HashSet<TBAVRInputType>();
        private static readonly Dictionary<TBAVRInputType, int> downFrame = new Dictionary<TBAVRInputType, int>();
        private static readonly Dictionary<TBAVRInputType, int> upFrame = new Dictionary<TBAVRInputType, int>();

        public event Action OnTouchUp;
        public event Action OnClickButtonDown;
        public event Action OnClickButtonUp;
        public event Action OnAppButtonUp;

        public static bool GetButton(TBAVRInputType button)
        {
            return !disableInteractions && held.Contains(button);
        }

        public static bool GetButtonDown(TBAVRInputType button)
        {
            return InThisFrame(downFrame, button);
        }

        public static bool GetButtonUp(TBAVRInputType button)
        {
            return InThisFrame(upFrame, button);
        }

        private static Quaternion rotation = Quaternion.identity;

        public static Quaternion GetRotation()
        {
            return rotation;
        }

        /// <summary>
        /// Points the controller; it stays so until set again.
        /// </summary>
        public static void SetRotation(Quaternion value)
        {
            rotation = value;
        }

        /// <summary>
        /// Presses a button: it reads as down during the next frame, and as held until released.
        /// </summary>
        public static void Press(TBAVRInputType button)
        {
            if (!held.Add(button))
            {
                return;
            }
            downFrame[button] = NextFrame();
            if (!disableInteractions && button == TBAVRInputType.ClickButton && instance.OnClickButtonDown != null)
            {
                instance.OnClickButtonDown();
            }
        }

        /// <summary>
        /// Releases a button: it reads as up during the next frame. Releasing the click button also
        /// ends a touch of the touchpad that it sits under.
        /// </summary>
        public static void Release(TBAVRInputType button)
        {
            if (!held.Remove(button))
            {
                return;
            }
            upFrame[button] = NextFrame();
            if (disableInteractions)
            {
                return;
            }
            if (button == TBAVRInputType.ClickButton)
            {
                if (instance.OnClickButtonUp != null)
                {
                    instance.OnClickButtonUp();
                }
                if (instance.OnTouchUp != null)
                {
                    instance.OnTouchUp();
                }
            }
            else if (instance.OnAppButtonUp != null)
            {
                instance.OnAppButtonUp();
            }
        }

        // Frames count from 0 again in a new world, so what was pressed in the old one is dropped.
        internal static void Reset()
        {
            held.Clear();
            disableInteractions = false;
            downFrame.Clear();
            upFrame.Clear();
            rotation = Quaternion.identity;
        }

        // The device is read at the start of a frame, so a press shows in the frame after it.
        private static int NextFrame()
        {
            return Time.frameCount + 1;
        }

        private static bool InThisFrame(Dictionary<TBAVRInputType, int> frames, TBAVRInputType button)
        {
            int frame;
            return !disableInteractions && frames.TryGetValue(button, out frame) && frame == Time.frameCount;
        }
    }
}
