/*
 * Transform extensions that zero local position and rotation, optionally after reparenting.
 */
using UnityEngine;

public static class TBTransformExtensions
{
    public static void ResetLocalPositionAndRotation (this Transform t)
    {
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
    }

    public static void MakeZeroedChildOf (this Transform t, Transform parent)
    {
        t.parent = parent;
        // Runs after reparenting, so the zeroing is relative to the new parent.
        t.ResetLocalPositionAndRotation ();
    }
}
