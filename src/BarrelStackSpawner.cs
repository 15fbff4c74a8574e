/*
 * Scatters a set number of barrel-stack copies once at start, each at a random x and z inside a
 * bounding collider and at the spawner's own height.
 */
using UnityEngine;

public class BarrelStackSpawner : MonoBehaviour
{
    public Collider boundingBox;
    private Vector3 boundsMin;
    private Vector3 boundsMax;

    public GameObject barrelStack;
    public int numBarrelStacks = 2;

    // Use this for initialization
    void Start()
    {
        // Bounds are read before the collider is disabled below, because a disabled collider
        // reports empty bounds.
        boundsMin = boundingBox.bounds.min;
        boundsMax = boundingBox.bounds.max;

        for (int i = 0; i < numBarrelStacks; i++)
        {
            float randX = Random.Range(boundsMin.x, boundsMax.x);
            float randZ = Random.Range(boundsMin.z, boundsMax.z);
            GameObject go = Instantiate(barrelStack);
            go.transform.position = new Vector3(randX, transform.position.y, randZ);
        }

        boundingBox.enabled = false;
    }
}
