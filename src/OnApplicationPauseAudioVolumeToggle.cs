/*
 * Mutes the AudioListener when the application pauses and uses Update as a countdown to restore
 * full volume after it resumes.
 */
using UnityEngine;

public sealed class OnApplicationPauseAudioVolumeToggle : MonoBehaviour
{
    private int frameCooldown;

    /// <summary>
    /// OnApplicationPause is sent to all game objects when the player pauses or resumes.
    /// </summary>
    /// <param name="doPause">Pause</param>
    private void OnApplicationPause(bool doPause)
    {
        if (doPause)
        {
            Debug.Log("[" + nameof(OnApplicationPauseAudioVolumeToggle) + "::" + nameof(OnApplicationPause) + "] PAUSE set audio volume to 0");
            AudioListener.volume = 0.0f;
        }
        else
        {
            Debug.Log("[" + nameof(OnApplicationPauseAudioVolumeToggle) + "::" + nameof(OnApplicationPause) + "] UNPAUSE");
            // Volume is not restored here; the resume only starts a 20-frame countdown.
            this.frameCooldown = 20;
        }
    }

    private void Update()
    {
        // The counter only ticks while volume is exactly 0, and volume returns to 1 on the frame
        // it reaches 0. Once below 0 it keeps falling and the restore no longer fires.
        if (AudioListener.volume == 0)
        {
            this.frameCooldown -= 1;

            if (this.frameCooldown == 0)
            {
                Debug.Log("[" + nameof(OnApplicationPauseAudioVolumeToggle) + "::" + nameof(Update) + "] set audio volume to 1");
                AudioListener.volume = 1;
            }
        }
    }
}
