/*
 * Deactivates its object timeToDisable seconds after each enable, so every re-enable restarts the
 * countdown.
 */
using UnityEngine;

public class DisableOverTime : MonoBehaviour
{
    public float timeToDisable = 0.2f;

    void OnEnable()
    {
        Invoke("Disable", timeToDisable);
    }

    void Disable()
    {        
        gameObject.SetActive(false);
    }


}
