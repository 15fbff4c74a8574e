/*
 * Exposes the scene's single ControllerForward instance's forward, position and rotation as static
 * properties, read directly from its transform on each access.
 */
using UnityEngine;

using EvbeDex;

public class ControllerForward : EvbeDex.SingleInstanceBehavior<ControllerForward>
{
    public static Vector3 Forward
    {
        get
        {
            return Instance.transform.forward;
        }
    }

    public static Vector3 Position
    {
        get
        {
            return Instance.transform.position;
        }
    }

    public static Quaternion Rotation
    {
        get
        {
            return Instance.transform.rotation;
        }
    }
}
