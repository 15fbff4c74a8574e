/*
 * Pulses the uniform scale on a sine wave between 1 - 2*pulseAmplitude and 1, which is 0.4 to 1
 * with the defaults.
 */
using UnityEngine;

public class PulsateScale : MonoBehaviour
{
    public float pulseSpeed = 1f;
    public float pulseAmplitude = .3f;

    // Update is called once per frame
    void Update()
    {
        float t = (1f - pulseAmplitude) + pulseAmplitude * Mathf.Sin(Time.time * pulseSpeed);
        transform.localScale = new Vector3(t, t, t);
    }

}
