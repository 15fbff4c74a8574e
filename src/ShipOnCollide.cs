/*
 * Any collision swaps the normal model for the hit model, then swaps back 1.75 seconds later.
 */
using UnityEngine;

public class ShipOnCollide : MonoBehaviour {

    public GameObject normal;
    public GameObject hit;
    float swapTime = 1.75f;

	void Start () {
        normal.SetActive(true);
        hit.SetActive(false);
	}
	
	void OnCollisionEnter () {
        HitOn();
	}

    void NormalOn()
    {
        hit.SetActive(false);
        normal.SetActive(true);
    }

    void HitOn()
    {
        normal.SetActive(false);
        hit.SetActive(true);
        // Each collision queues another NormalOn, so the earliest pending call restores the normal
        // model.
        Invoke("NormalOn", swapTime);
    }
}
