/*
 * 0.49 seconds after each enable, spawns one explosion and numToSpawn copies of a prefab scattered
 * within 0.2 units on each axis.
 */
using UnityEngine;

public class SpawnCluster : MonoBehaviour {

    public GameObject objToSpawn;
    public int numToSpawn;
    public GameObject explosion;
    float timeToSpawn = 0.49f;
    float offsetX = 0.2f;
    float offsetY = 0.2f;
    float offsetZ = 0.2f;

    void OnEnable () {
        Invoke("Spawn", timeToSpawn);
    }

    void Spawn()
    {
        Instantiate(explosion, transform.localPosition, Quaternion.identity);
        for (int i = 0; i < numToSpawn; i++)
        {
            // Example: at local (1, 2, 3), each copy lands between 0.8 and 1.2 on x, 1.8 and 2.2
            // on y, and 2.8 and 3.2 on z.
            Instantiate(objToSpawn, new Vector3(Random.Range(transform.localPosition.x - offsetX, transform.localPosition.x + offsetX), Random.Range(transform.localPosition.y - offsetY, transform.localPosition.y + offsetY), Random.Range(transform.localPosition.z - offsetZ, transform.localPosition.z + offsetZ)), Quaternion.identity);
        }
    }


}
