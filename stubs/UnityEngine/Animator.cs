// Stand-in for the engine's Animator: records the parameters set on it and animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal
    {
        RightHand = 3
    }

    public struct AnimatorTransitionInfo
    {
        public int userNameHash { get; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;

        // Triggers set and not yet reset, in the order they were set; tests read these.
        public readonly List<string> triggers = new List<string>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            triggers.RemoveAll(t => t == name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        /// <summary>
        /// Play does nothing here, whereas the engine's Play switches the layer to the given state
        /// at the given normalized time.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
        }

        // Nothing animates, so there is never a transition under way.
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            return new AnimatorTransitionInfo();
        }

        /// <summary>
        /// The IK setters have no effect here, whereas the engine applies these goals and weights
        /// to the avatar during its IK pass.
        /// </summary>
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
        {
        }

        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation)
        {
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value)
        {
        }

        public void SetIKRotationWeight(AvatarIKGoal goal, float value)
        {
        }
    }
}
