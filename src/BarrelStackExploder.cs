/*
 * Turns the first collision with the barrel stack into an explosion. It disables its collider so
 * no further contacts trigger it, swaps the barrel visuals for the effect, and broadcasts a blast
 * with radius 6.
 */
using UnityEngine;
using EvbeDex;

public class BarrelStackExploder : MonoBehaviour
{
    public GameObject barrels;
    public GameObject explosionFX;
    public Collider collider;

    void OnCollisionEnter(Collision collision)
    {
        Explode();
    }

    void Explode()
    {
        collider.enabled = false;
        barrels.SetActive(false);
        explosionFX.SetActive(true);
        BarrelExplodable.OnBarrelExploded(transform.position, 6f);
    }
}
