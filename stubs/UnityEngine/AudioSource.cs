// Stand-in for the engine's AudioSource: plays nothing, but is playing from Play until the clip's length has passed or Stop.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        private bool playing;
        private float startTime;

        public float time
        {
            get { return playing ? Time.time - startTime : 0f; }
        }

        public bool isPlaying
        {
            get { return playing && clip != null && Time.time - startTime < clip.length; }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
