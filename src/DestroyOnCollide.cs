/*
 * Hitting a box collider spawns objToSpawn at the first contact point and destroys this object;
 * other collider types are ignored.
 */
using UnityEngine;

public class DestroyOnCollide : MonoBehaviour {

    public GameObject objToSpawn;

    private void OnCollisionEnter(Collision collision) {
        
        if(collision.collider.GetType() == typeof(BoxCollider))
        {
            Instantiate(objToSpawn, collision.contacts[0].point, Quaternion.identity);
            Destroy(gameObject);
        }
        
    }
}
