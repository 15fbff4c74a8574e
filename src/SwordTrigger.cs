/*
 * Receives trigger-enter callbacks from Unity, but its handler does nothing.
 */
using UnityEngine;

public class SwordTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        
    }
}
