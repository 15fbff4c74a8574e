/*
 * Each time the object is enabled, snaps it to a fixed world position, zero rotation and 0.45
 * uniform scale.
 */
using UnityEngine;

public class FaceCamOnEnable : MonoBehaviour
{
    void OnEnable()
    {
        transform.position = new Vector3(-10.58558f, 2.527997f, -0.6668404f);
        transform.eulerAngles = new Vector3(0,0,0);
        transform.localScale = new Vector3(0.45f,0.45f,0.45f);
    }
}
