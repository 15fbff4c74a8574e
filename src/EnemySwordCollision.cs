/*
 * Raises a static event when this trigger touches playerCol, which FencingLogic treats as a block
 * or a hit.
 */
using UnityEngine;

public class EnemySwordCollision : MonoBehaviour {

    public delegate void EnemySwordCollide();
    public static event EnemySwordCollide OnEnemySwordCollide;
    public Collider playerCol;

    void OnTriggerEnter(Collider col)
    {
        if(col == playerCol)
        {
            OnEnemySwordCollide();
        }

    }
}
