/*
 * Relays Animator animation events to C# events. The private methods are invoked by name from
 * animation clips, and they raise OnApplyDamage or OnIntruderAnimationCompleted when those events
 * have subscribers.
 */
using UnityEngine;
using System;

namespace shipview {
    // Class handles Animation Callbacks, Animator should refer to this class.
    public class AnimationCallbacks : MonoBehaviour {

        public delegate void animationCallback();

        public event animationCallback OnApplyDamage;
        public event animationCallback OnIntruderAnimationCompleted;

        void ApplyDamage() {
            if (OnApplyDamage != null)
                OnApplyDamage();
        }

        /// <summary>
        /// Raises damage only when Random.value falls below chance: 0.25 fires about one call in
        /// four, and 0 never fires.
        /// </summary>
        void ApplyDamageRandom(float chance = 0.5f) {
            if (UnityEngine.Random.value < chance) {
                if (OnApplyDamage != null)
                    OnApplyDamage();
            }
        }

        void SpawnIntruderAnimationCompleted() {
            if (OnIntruderAnimationCompleted != null)
                OnIntruderAnimationCompleted();
        }
    }
}
