/*
 * Carries the narrative, node, line and timing to speech trigger handlers; PlaySingleLine reuses
 * one context per line, so elapsed grows between Trigger calls.
 */
using UnityEngine;

namespace narrative.engine {
    public class NarrativeEngineTriggerContext {
        public NarrativeEngineData narrative;
        public NarrativeEngineNodeSpeech node;
        public NarrativeEngineLine line;

        public float elapsed;
        public float duration;
    }

    public abstract class NarrativeEngineTriggerHandler : MonoBehaviour {
        public abstract void Trigger (string triggerName, NarrativeEngineTriggerContext ctx);
    }
}
