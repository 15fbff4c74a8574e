/*
 * Pushes its rigidbody with a random force, mostly along +z, each time it is enabled.
 */
using UnityEngine;

public class ForceOnEnable : MonoBehaviour
{
    void OnEnable()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        rb.AddForce(new Vector3(Random.Range(-100f, 100f), Random.Range(20f, 50f), Random.Range(180f, 200f)));
    }
}
