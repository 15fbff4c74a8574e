using UnityEngine;
using EvbeDex;

/// <summary>
/// SpeechPlayback is required so the lookup in Awake always finds one on this object.
/// </summary>
[RequireComponent (typeof (SpeechPlayback))]
public class JawAnimator : MonoBehaviour
{
    public Transform jawJoint;

    public float closedAngle;

    public float openedAngle = 30f;

    /// <summary>
    /// Kept below 1 so the divisor (1 - floor) never reaches zero.
    /// </summary>
    [Tooltip ("Subtract this amount from the angle to avoid tiny mouth movements")]
    [Range (0f, 0.99999f)]
    public float floor = 0.1f;

    /// <summary>
    /// Example with floor 0.1, expansion 0.5, angles 0 to 30: loudness 0.55 becomes 0.45 / 0.9 =
    /// 0.5, then 0.5^0.5 ≈ 0.707, giving about 21.2 degrees.
    /// </summary>
    [Tooltip ("Expand (>1) or compress (<1) the jaw's angle")]
    public float expansion = 0.5f;

    private SpeechPlayback playback;

    private void Awake ()
    {
        if (ComponentValidation.DisableIfNull (this, jawJoint, "jawJoint"))
            return;

        playback = Find.ComponentOnGameObject<SpeechPlayback> (this);
    }

    // Update rotation in LateUpdate to eliminate a frame of latency
    private void LateUpdate ()
    {
        // Get the current loudness from the speech playback component
        var loudness = playback.GetCurrentLoudness ();

        // Adjust value by floor and interval
        loudness = Mathf.Max (loudness - floor, 0f) / (1f - floor);

        // Adjust value by expansion (raise to power)
        loudness = Mathf.Pow (loudness, expansion);

        // Calculate angle
        var angle = closedAngle + (openedAngle - closedAngle) * loudness;

        // Set local rotation according to loudness
        jawJoint.localRotation = Quaternion.Euler (angle, 0f, 0f);
    }
}
