// Stand-in for the engine's RuntimeAnimatorController and AnimationClip: clip names and lengths only.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public float length;
    }
}
