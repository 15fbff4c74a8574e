/*
 * On any collision, makes the rigidbody kinematic, restores the local position recorded in Awake
 * and deactivates the object.
 */
using UnityEngine;

public class ResetOnCollide : MonoBehaviour {

    Vector3 startPos;
    Rigidbody rb;

    void Awake()
    {
        startPos = transform.localPosition;
    }

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void OnCollisionEnter()
    {
        rb.isKinematic = true;
        transform.localPosition = startPos;
        gameObject.SetActive(false);
    }

}
