/*
 * 0.5 seconds after each enable, makes the rigidbody kinematic, restores the starting local
 * position and deactivates the object.
 */
using UnityEngine;

public class ResetOnTime : MonoBehaviour {

    Vector3 startPos;
    Rigidbody rb;
    float resetTime = 0.5f;

    void Awake()
    {
        startPos = transform.localPosition;
    }

    void OnEnable()
    {
        Invoke("Reset", resetTime);
    }

    void Reset()
    {
        // Unity also calls Reset in the editor; this line returns early there.
        if (!Application.isPlaying)
            return;
        rb = GetComponent<Rigidbody>();
        rb.isKinematic = true;
        transform.localPosition = startPos;
        gameObject.SetActive(false);
    }

}
