/*
 * Measures how far a rotation turns about a given axis: GetAngleAroundAxis takes a unit vector
 * perpendicular to the axis, rotates it, flattens it onto the plane perpendicular to the axis and
 * returns the unsigned angle between the two, 0 to 180 degrees. Two quarter-turn matrices, built
 * once by Init, supply the perpendicular.
 */
using UnityEngine;

public class RotationHell
{

    static Matrix4x4 rotationX;
    static Matrix4x4 rotationY;

    static bool initialized = false;


    static void Init()
    {

        if (!initialized)
        {
            float sinRot;
            float cosRot;

            // Row 3 stays zero, so only the direction part of a product is meaningful.
            sinRot = Mathf.Sin(Mathf.PI / 2);
            cosRot = Mathf.Cos(Mathf.PI / 2);

            rotationX = new Matrix4x4();
            rotationX.SetRow(0, new Vector4(cosRot, 0, sinRot, 0));
            rotationX.SetRow(1, new Vector4(0, 1, 0, 0));

            rotationX.SetRow(2, new Vector4(-sinRot, 0, cosRot, 0));


            sinRot = Mathf.Sin(Mathf.PI / 2);
            cosRot = Mathf.Cos(Mathf.PI / 2);

            rotationY = new Matrix4x4();

            rotationY.SetRow(0, new Vector4(1, 0, 0, 0));
            rotationY.SetRow(1, new Vector4(0, cosRot, -sinRot, 0));
            rotationY.SetRow(2, new Vector4(0, sinRot, cosRot, 0));

            initialized = true;
        }
    }


    public static float GetAngleAroundX(Quaternion rotation)
    {
        return GetAngleAroundAxis(rotation, Vector3.right);
    }

    /// <summary>
    /// Example: a 90-degree turn about Vector3.right with axis right gives perpendicular up,
    /// rotated to forward, dot 0, so 90; turns of +30 and -30 both return 30. The projection
    /// assumes axis has unit length.
    /// </summary>
    public static float GetAngleAroundAxis(Quaternion rotation, Vector3 axis)
    {

        if (!initialized)
        {

            Init();
        }

        Vector3 orthoNormal1;

        FindOrthoNormals(axis, out orthoNormal1);


        Vector3 orientNormal1 = rotation * orthoNormal1;

        Vector3 projectedNormal1 = orientNormal1 - Vector3.Dot(orientNormal1, axis) * axis;

        projectedNormal1.Normalize();

        return Mathf.Acos(Vector3.Dot(orthoNormal1, projectedNormal1)) * Mathf.Rad2Deg;
    }

    private static void FindOrthoNormals(Vector3 normal, out Vector3 orthoNormal1)
    {

        orthoNormal1 = rotationX * normal;

        float dotOrtho = Vector3.Dot(normal, orthoNormal1);

        // rotationX maps (x, y, z) to about (z, y, -x), whose dot with a unit normal is y squared,
        // so axes near y switch to rotationY, mapping to (x, -z, y) with dot x squared.
        if (Mathf.Abs(dotOrtho) > 0.6f)
        {

            orthoNormal1 = rotationY * normal;
        }


        orthoNormal1.Normalize();

        orthoNormal1 = Vector3.Cross(normal, orthoNormal1);
        orthoNormal1.Normalize();
    }
}
