/*
 * Gives static access to the world forward, position and rotation of the single
 * ControllerTransform, which CommonSceneSetup attaches to the spawned controller pointer.
 */
using EvbeDex;
using UnityEngine;

public class ControllerTransform : SingleInstanceBehavior<ControllerTransform>
{
    public static Vector3 Forward
    {
        get {
            return Instance.transform.forward;
        }
    }

    public static Vector3 Position
    {
        get {
            return Instance.transform.position;
        }
    }

    public static Quaternion Rotation
    {
        get {
            return Instance.transform.rotation;
        }
    }
}
