/*
 * Aim ring marker that can be hidden, and tints its child "Gradient" sprite green when ready and
 * white otherwise.
 */
using UnityEngine;

public class CannonAim : MonoBehaviour
{
    private SpriteRenderer sr;
    private bool isReady;

    void Awake()
    {
        sr = EvbeDex.Find.ComponentOnChild<SpriteRenderer>(this, "Gradient");
    }

    public void SetIsReady(bool ready)
    {
        // The colour is written only when readiness actually changes.
        if (ready != isReady)
        {
            isReady = ready;
            sr.color = isReady ? Color.green : Color.white;
        }
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

}
