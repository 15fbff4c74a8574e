using UnityEngine;
using EvbeDex;

/// <summary>
/// Registers for Speech.startLine, and plays the specified audio clip.
/// </summary>
public class SpeechPlayback : MonoBehaviour
{
    /// <summary>
    /// Speech data holds one loudness byte per 1/60 s frame; at time 0.5 s the frame index is 30.
    /// </summary>
    private const float frameInterval = 0.016666668f; // One of 60 frames per second

    /// <summary>
    /// Pre-loaded sound and speech data.
    /// </summary>
    private struct PlaybackData
    {
        public AudioClip audioClip;
        public byte[] speechData;

        public float GetLoudnessAtTime (float time)
        {
            if (speechData == null)
                return 0f;

            var frameIndex = (int)(time / frameInterval);
            // Past the end of the data the speech counts as silent.
            if (frameIndex >= speechData.Length)
                return 0f;

            // A byte of 127 maps to full loudness 1.
            return speechData[frameIndex] / 127f;
        }
    }

    public bool IsSpeaking
    {
        // A line still in its predelay already counts as speaking.
        get { return cuedClip != null || audioSource.isPlaying; }
    }

    [Tooltip ("Unique ID for this character, for internal use, not visible to user")]
    public string characterId;

    [Tooltip ("Delay before starting sound")]
    public float predelay = 0.5f;

    [Tooltip ("Additional delay for the first line in a sequence")]
    public float additionalFirstLineDelay = 1f;

    [Tooltip ("The audio source that should play the sound")]
    public AudioSource audioSource;

    [Tooltip ("How quickly the sound fades out when interrupted")]
    public float fadeOutSpeed = 2f;

    public bool stopIfOtherCharacterSpeaks;

    [Tooltip ("Used for lines with an animation")]
    public Animator animator;

    private float defaultVolume;
    private float predelayLeft;
    private PlaybackData? playingClip;
    private PlaybackData? cuedClip;
    private bool stopHasBeenRequested;
    private float currentLoudness;

    private void Awake ()
    {
        ComponentValidation.DisableIfNull (this, audioSource, "audioSource");
    }

    private void Start ()
    {
        // Captured once and restored for every new clip, since fading lowers the source volume.
        defaultVolume = audioSource.volume;
        Speech.Instance.startLine += StartLine;
    }

    private void OnDestroy ()
    {
        // Checked for null because Speech may already be gone when this object is destroyed.
        Speech speech = SingletonBehavior<Speech>.GetInstance ();
        if (speech != null)
            speech.startLine -= StartLine;
    }

    /// <summary>
    /// Gets the current loudness of the speech sample.
    /// </summary>
    /// <returns>The current loudness in the range [0, 1].</returns>
    public float GetCurrentLoudness ()
    {
        return currentLoudness;
    }

    /// <summary>
    /// The delay is predelay plus the first-line delay at index 0; with defaults that is 0.5 + 1 =
    /// 1.5 s.
    /// </summary>
    private void StartLine (LineDefinitions.Line line, Speech.Context context)
    {
        // Return if this line isn't for us
        if (line.character != characterId)
        {
            // Another character's line stops this one only when this flag is set.
            if (stopIfOtherCharacterSpeaks)
                Interrupt ();

            return;
        }

        // Cleared so the new line is not faded; any clip still playing keeps fading while the new
        // one is cued.
        stopHasBeenRequested = false;

        // Get clip
        AudioClip audioClip;
        if (!LineDefinitions.GetAudioClip (line, out audioClip))
        {
            Debug.LogWarning ("Audio clip not found for line " + line.id);
            return;
        }

        // Get speech data log
        TextAsset speechData;
        if (!LineDefinitions.GetSpeechData (line, out speechData))
        {
            Debug.LogWarning ("Speech data not found for line " + line.id);
            return;
        }

        // Trigger animation if we have one
        if (line.animation != null && animator != null)
        {
            // Reset to false on Interrupt or when the clip finishes.
            animator.SetBool ("IsSpeaking", true);
            animator.SetTrigger (line.animation);
        }

        // Start predelay countdown
        predelayLeft = predelay + (context.indexInSequence == 0 ? additionalFirstLineDelay : 0f);

        // Store clip and speech data, to be played when predelay has passed
        cuedClip = new PlaybackData ()
        {
            audioClip = audioClip,
            speechData = speechData.bytes
        };
    }

    /// <summary>
    /// Stops playing the current clip.
    /// </summary>
    public void Interrupt ()
    {
        // A cued line is dropped at once; a playing one is faded out in LateUpdate.
        cuedClip = null;

        if (playingClip != null)
            stopHasBeenRequested = true;

        if (animator != null)
            animator.SetBool ("IsSpeaking", false);
    }

    private void LateUpdate ()
    {
        // Check if playing clip should fade out
        if (playingClip != null)
        {
            if (stopHasBeenRequested)
            {
                // The source stops only once volume reaches 0; at speed 2 from volume 1 that takes
                // 0.5 s.
                if (FadeOut ())
                {
                    audioSource.Stop ();
                    playingClip = null;
                }
            }
            else if (!audioSource.isPlaying) // Check if clip is finished
            {
                if (animator != null && cuedClip == null)
                    animator.SetBool ("IsSpeaking", false);

                playingClip = null;
            }
        }

        // Check if a clip has been cued up, and if predelay has finished
        if (cuedClip != null)
        {
            // Fade out any other characters speaking
            FadeOut ();

            // The predelay runs while the fade above lowers whatever this source still plays.
            predelayLeft -= Time.deltaTime;
            if (predelayLeft <= 0f)
            {
                // Start playing clip
                audioSource.clip = cuedClip.Value.audioClip;
                // Undo any fade left from the previous clip.
                audioSource.volume = defaultVolume;
                audioSource.Play ();
                playingClip = cuedClip;
                cuedClip = null;
            }
        }

        currentLoudness = CalculateCurrentLoudness ();
    }

    private bool FadeOut ()
    {
        // Fade out over time
        var newVolume = Mathf.Max (0f, audioSource.volume - fadeOutSpeed * Time.deltaTime);
        // Clamping at 0 lets the exact equality check below detect the end of the fade.
        audioSource.volume = newVolume;

        // Return true if fade out has ended
        return newVolume == 0f;
    }

    private float CalculateCurrentLoudness ()
    {
        // Return zero if there's no playing clip
        if (playingClip == null)
        {
            return 0f;
        }

        var rawLoudness = playingClip.Value.GetLoudnessAtTime (audioSource.time);

        // Adjust for fade-out by multiplying loudness by current volume divided by default volume
        var adjustedLoudness = rawLoudness * audioSource.volume / defaultVolume;
        // Example: raw 0.8 at half the default volume gives 0.4, so the jaw closes along with the
        // fade.
        return adjustedLoudness;
    }
}
