/*
 * Swings the z angle between -max and max degrees along a sine advanced by spd radians per frame.
 */
using UnityEngine;

public class SineRot : MonoBehaviour
{
    private float rot;

    public float max = 90f;
    public float spd = 0.001f;

    private void Update()
    {
        rot += spd;

        var z = Mathf.Sin(rot) * max;

        transform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y, z);
    }
}
