/*
 * Plays a flipbook on a renderer. Each frame a float position moves by deltaTime times speed, is
 * rounded to a texture index, and that texture becomes the material's main texture. OnEnable
 * restarts at the first frame, or at the last frame when reverse is set.
 */
using UnityEngine;

public class TextureImageSequence : MonoBehaviour
{
    public Texture[] textures;
    public float speed;
    public bool reverse;
    public bool looping = true;
    private float id;
    private int frame;
    private Renderer rend;

    // Use this for initialization
    void Awake()
    {
        rend = GetComponent<Renderer>();
    }

    void OnEnable()
    {
        if (reverse)
        {
            SetLastFrame();
            // Reading rend.material gives this renderer its own material instance.
            rend.material.mainTexture = textures[frame];
        }
        else
        {
            SetFirstFrame();
            rend.material.mainTexture = textures[frame];
        }
    }

    void DoSortFrames()
    {
        System.Array.Sort(textures, (a, b) => a.name.CompareTo(b.name));
    }

    void Update()
    {
        if (reverse)
        {
            PlayBackward();
        }
        else
        {
            PlayForward();
        }
    }

    void PlayForward()
    {
        id += Time.deltaTime * speed;
        // Example: speed 20 at 0.05 s per frame adds 1 to id, so one new texture shows each frame.
        frame = Mathf.RoundToInt(id);

        if (frame >= textures.Length)
        {
            if (looping)
                SetFirstFrame();
            else
                SetLastFrame();
        }

        rend.material.mainTexture = textures[frame];
    }

    void PlayBackward()
    {
        id -= Time.deltaTime * speed;
        frame = Mathf.RoundToInt(id);

        // Reaching index 0 while looping jumps straight to the last texture; without looping it
        // stays pinned at 0.
        if (frame <= 0)
        {
            if (looping)
                SetLastFrame();
            else
                SetFirstFrame();
        }

        rend.material.mainTexture = textures[frame];
    }

    void SetFirstFrame()
    {
        frame = 0;
        id = 0;
    }

    void SetLastFrame()
    {
        frame = textures.Length - 1;
        id = textures.Length - 1;
    }
}
