/*
 * Fires the animator's "Play" trigger each time this object is enabled.
 */
using UnityEngine;

public class PlayAnimOnEnable : MonoBehaviour
{
    public Animator anim;

    void OnEnable()
    {
        anim.SetTrigger("Play");
    }
}
