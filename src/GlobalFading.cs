/*
 * Draws a full-screen overlay whose alpha is tweened to fade the view out and in, optionally
 * fading audio with it. CameraFade sits on a camera and forwards each OnPostRender to the
 * GlobalFading singleton, which draws the quad at the current alpha. FadeOut tweens alpha to 1 and
 * waits a few frames before its callback; FadeIn waits a few frames first and then tweens back to
 * 0. IsFading stays true from the start of FadeOut until FadeIn's callback has run.
 */
using System.Collections;
using EvbeDex;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
    private GlobalFading globalFading;
    
    void Awake()
    {
        this.globalFading = SingletonBehavior<GlobalFading>.Instance;
    }
    
    //Event handler from Unity
    void OnPostRender()
    {
        this.globalFading.PostRender();
    }
}

public class GlobalFading : SingletonBehavior<GlobalFading>
{
    // This is marked as a magic number by Gendarme - however we believe it is reasonable and anyhow right now we don't have a better way to represent this value
    private const float floatCloseToOne = 0.999999f;
   
    private Material fadeMaterial = null;

    [Range(0.0f, 1.0f)]
    public float alpha = 1.0f;
	
    //How long the fade out takes (in seconds)
    public float fadeTime = 0.6f;
    
    /// <summary>
    /// Black; only its alpha changes, copied from alpha before each draw.
    /// </summary>
    private Color color = Color.black;
    
    [SerializeField] //In order to change these values in the editor
    private int framesToSkipOnFadeIn = 4;
    
    [SerializeField] //In order to change these values in the editor
    private int framesToSkipAfterFadeOut = 3;

    /// <summary>
    /// Id of the running LeanTween value tween, or -1 when none; starting a new fade cancels the
    /// old tween so the new one takes over alpha.
    /// </summary>
    private int currentFadeId = -1;

    public bool IsFading { get; private set; }

    public override void Awake()
    {
        base.Awake();
        
        if (fadeMaterial == null) {
            SetupFadeMaterial();
        }
    }

    private void SetupFadeMaterial()
    {
        var shader = Shader.Find("Transparent/Diffuse");
        if (shader == null)
        {
            throw new System.Exception("Could not find Diffuse shader");
        }
        
        fadeMaterial = new Material(shader);
        color.a = alpha;
        fadeMaterial.color = color;
    }

    public void FadeOut(System.Action onDone, bool fadeAudio)
    {
        IsFading = true;
        
        // This setOnComplete takes the place of the one FadeTo registers, which is why
        // SkipFramesAfterFadeOut calls OnFadeDone itself to clear currentFadeId.
        FadeTo(1.0f, fadeAudio).setOnComplete(
            () => { StartCoroutine(SkipFramesAfterFadeOut(onDone)); }
        );
    }

    public void FadeIn(System.Action onDone, bool fadeAudio)
    {
        if (fadeAudio)
        {
            // Audio returns to full volume at the start of the fade-in rather than rising with it.
            SetAudioVolume(1.0f);
        }
        
        StartCoroutine(SkipFramesBeforeFadeIn(
            () => { onDone(); IsFading = false; }
        ));
    }

    private LTDescr FadeTo(float value, bool fadeAudio = false, System.Action onDone = null)
    {
        if (currentFadeId != -1)
        {
            LeanTween.cancel(currentFadeId);
        }

        // Duration scales with the distance left, so going from alpha 0.4 to 1 with fadeTime 0.6
        // takes 0.36 seconds.
        var time = Mathf.Abs(alpha - value) * fadeTime;
        var ltDesc = LeanTween.value(gameObject, alpha, value, time);
        ltDesc.setUseEstimatedTime(true);

        ltDesc.setOnUpdate(
            alpha =>
            {
                // The lambda's parameter shadows the field, so this.alpha is needed to store the
                // tweened value; audio volume follows as 1 - alpha.
                this.alpha = alpha;
                if (fadeAudio)
                {
                    SetAudioVolume(1.0f - alpha);    
                }
            }
        );

        ltDesc.setOnComplete(() => OnFadeDone(onDone));

        currentFadeId = ltDesc.id;

        return ltDesc;
    }

    private void OnFadeDone(System.Action onDone)
    {
        currentFadeId = -1;
        if (onDone != null)
            onDone();
    }

    private void SetAudioVolume(float volume)
    {
        AudioListener.volume = volume;
    }

    public void PostRender()
    {
        // A fully transparent overlay is not drawn at all.
        if (alpha == 0)
        {
            return;
        }
        
        if (fadeMaterial == null)
        {
            SetupFadeMaterial();
        }
        
        color.a = alpha;
        fadeMaterial.color = color;
        fadeMaterial.SetPass(0);
        // The ortho projection maps the quad corners (0,0) to (1,1) onto the whole viewport.
        GL.PushMatrix();
        GL.LoadOrtho();
        GL.Begin(GL.QUADS);
        GL.Vertex3(0,0,floatCloseToOne);
        GL.Vertex3(0,1,floatCloseToOne);
        GL.Vertex3(1,1,floatCloseToOne);
        GL.Vertex3(1,0,floatCloseToOne);
        GL.End();
        GL.PopMatrix();
    }

    private IEnumerator SkipFramesAfterFadeOut(System.Action onDone)
    {
        // framesToSkipAfterFadeOut frames pass on the fully covered screen before the callback
        // runs.
        yield return StartCoroutine(SkipFrames(framesToSkipAfterFadeOut));
        
        OnFadeDone(onDone);
    }
    private IEnumerator SkipFramesBeforeFadeIn(System.Action onDone)
    {
        yield return StartCoroutine(SkipFrames(framesToSkipOnFadeIn));
        
        FadeTo(0.0f, onDone: onDone);
    }
    
    private IEnumerator SkipFrames(int framesToSkip)
    {
        var framesSkipped = 0;

        while (framesSkipped < framesToSkip)
        {
            yield return null;
            ++framesSkipped;
        }
    }
}
