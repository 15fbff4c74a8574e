/*
 * Spins its object each frame at x, y and z degrees per second about its local axes.
 */
using UnityEngine;

public class RotateDeltaTime: MonoBehaviour {
    public float x = 0;
    public float y = 0;
    public float z = 0;

    private void Update() {
        transform.Rotate (new Vector3 (x * Time.deltaTime, y * Time.deltaTime, z * Time.deltaTime));
    }
}
