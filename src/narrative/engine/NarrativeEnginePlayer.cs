/*
 * Plays narrative graphs as coroutines. Start runs Play, which finds the start node, records the
 * narrative in the history buffer and hands off to PlayFromNode. That loop plays each node by
 * type, then follows the connection leaving the selected anchor, and ends when none matches.
 * Speech nodes pick a line whose character is in the scene, play its audio and fire trigger
 * handlers at timed markers; choice nodes defer to a named handler. nextAnchorIndex carries the
 * handler's choice back to the loop, and playCount lets a run tell whether a newer one replaced
 * it.
 */
using UnityEngine;
using MasterAudioMasterAudio  = DarkTonic.MasterAudio.MasterAudio;
using System.Collections;

using System.Linq;

namespace narrative.engine {
	[RequireComponent (typeof (NarrativeEnginePlayerData))]
    public sealed class NarrativeEnginePlayer : EvbeDex.SingleInstanceBehavior <NarrativeEnginePlayer> {
        NarrativeEngineNodeHandler[] choiceTriggerHandlers;
        NarrativeEngineTriggerHandler[] speechTriggerHandlers;

        /// <summary>
        /// Outgoing anchor to follow after the current node; PlayFromNode resets it to 0 and a
        /// choice callback may overwrite it.
        /// </summary>
        int nextAnchorIndex;

		void Start () {
			// Choice handlers come from this object and its children, inactive ones included;
			// speech trigger handlers come only from this object.
			choiceTriggerHandlers = GetComponentsInChildren <NarrativeEngineNodeHandler> (true);
            speechTriggerHandlers = GetComponents <NarrativeEngineTriggerHandler> ();
		}

        public NarrativeEngineNode FindNextNode (NarrativeEngineData narrative, NarrativeEngineNode node, int anchorIndex) {
            // Takes the first connection leaving this node from the given anchor; no match means
            // the graph ends here, so null is returned without an error.
            NarrativeEngineConnection connection = narrative.connections.FirstOrDefault ((c) => {
                if (c.nodeGuids [(int)NarrativeEngineConnectionAnchor.Out] != node.guid) {
                    return false;
                }

                if (c.anchorIndex [(int)NarrativeEngineConnectionAnchor.Out] != anchorIndex) {
                    return false;
                }

                return true;
            });

            if (connection == null) {
                Debug.Log ("[narrative::player::NarrativeEnginePlayer::PlayFromNode] narrative finished.");
                return null;
            }

            // The In slot names the node the connection leads to.
            string nextNodeGuid = connection.nodeGuids [(int)NarrativeEngineConnectionAnchor.In];

            if (string.IsNullOrEmpty (nextNodeGuid)) {
                Debug.LogErrorFormat ("[narrative::player::NarrativeEnginePlayer::PlayFromNode] Couldnt find a valid next node guid.");
                return null;
            }

            NarrativeEngineNode nextNode = narrative.nodes.FirstOrDefault ((n) => {
                return n.guid == nextNodeGuid;
            });

            if (nextNode == null) {
                Debug.LogErrorFormat ("[narrative::player::NarrativeEnginePlayer::PlayFromNode] Couldnt find a valid next node.");
                return null;
            }

            return nextNode;
        }

        public IEnumerator PlaySingleLine (NarrativeEngineData narrative, NarrativeEngineNodeSpeech node, NarrativeEngineLine line) {
            var triggerContext = new NarrativeEngineTriggerContext () {
                narrative = narrative,
                node = node,
                line = line,
                elapsed = 0,
                duration = 0
            };

            LineDefinitions.Line rgLine;

            // Lines known to LineDefinitions with a resolvable clip go through the speech system
            // and take their length from the clip; any other non-empty audio id goes to
            // MasterAudio with duration 0, so only the markers set the timing.
            if (EvbeDex.SingleInstanceBehavior <LineDefinitions>.Instance.GetLineById (line.audio, out rgLine)) {
                AudioClip audioClip;

                // -- Do not await because we need to know the audio duration so we can wait until the line is done playing.
                if (LineDefinitions.GetAudioClip (rgLine, out audioClip)) {
                    EvbeDex.SingletonBehavior <Speech>.Instance.Say (rgLine);
                    triggerContext.duration = audioClip.length;
                }
            } else if (!string.IsNullOrEmpty (line.audio)) {
                MasterAudioMasterAudio.PlaySound (line.audio);
                triggerContext.duration = 0;
            }

            float lastMarker = 0;

            // Markers are absolute times from the start of the line, read in step with triggerIds,
            // so triggerIds needs at least as many entries. Markers 1.0 and 2.5 give waits of 1.0
            // then 1.5, leaving elapsed at 2.5.
            for (int iLine = 0, nLine = line.markers.Count; iLine < nLine; ++iLine) {
                float marker = line.markers [iLine];
                string triggerId = line.triggerIds [iLine];

                // -- Wait until the trigger point.
                float markerDuration = marker - lastMarker;
                lastMarker = marker;
                yield return new WaitForSeconds (markerDuration);

                // -- Update and publish context.
                triggerContext.elapsed += markerDuration;

                // Every speech trigger handler receives every trigger id along with the same
                // context object, which is updated in place.
                for (int iTrigger = 0, nTrigger = speechTriggerHandlers.Length; iTrigger < nTrigger; ++iTrigger) {
                    speechTriggerHandlers [iTrigger].Trigger (triggerId, triggerContext);
                }
            }

            // -- Wait until the line is complete.
            yield return new WaitForSeconds (triggerContext.duration - triggerContext.elapsed);
        }

        public IEnumerator PlaySingleSpeechNode (NarrativeEngineData narrative, NarrativeEngineNodeSpeech node) {
            if (node.lines.Count == 0) {
                Debug.LogErrorFormat ("[narrative::player::NarrativeEnginePlayer::PlayFromNode] Node '{0}' contains no lines.", node.guid);
                yield break;
            }

            var charactersInScene = FindObjectsOfType <SpeechPlayback> ();
            var lineDefinitions = EvbeDex.SingleInstanceBehavior <LineDefinitions>.Instance;

            // Lines not found in LineDefinitions, or whose character has no SpeechPlayback in the
            // scene, get weight 0.
            var line = TetraMath.PickRandomWeighted (node.lines, candidateLine => {
                LineDefinitions.Line rgLine;

                if (lineDefinitions.GetLineById (candidateLine.audio, out rgLine)) {
                    for (int i = 0, n = charactersInScene.Length; i < n; ++i) {
                        if (rgLine.character == charactersInScene [i].characterId) {
                            return candidateLine.randomWeight;
                        }
                    }
                }

                return 0;
            });

            // If the pick returns null, the first line plays regardless of who is present.
            yield return PlaySingleLine(narrative, node, line ?? node.lines[0]);
        }

        public IEnumerator PlaySingleChoiceNode (NarrativeEngineData narrative, NarrativeEngineNodeChoice node) {
            // The handler is matched by its GameObject name against the node's handler string.
            NarrativeEngineNodeHandler handler = choiceTriggerHandlers.FirstOrDefault ((h) => {
                return h.name == node.handler;
            });

            if (handler == null) {
                Debug.LogErrorFormat ("[narrative::player::NarrativeEnginePlayer::PlaySingleChoiceNode] couldnt find handler '{0}'", node.handler);
                yield break;
            }

            yield return handler.PlayNode (narrative, node, (choice) => {
                // The chosen option's position in node.choices becomes the outgoing anchor. An
                // option not in the list gives -1, which matches no connection unless one uses
                // that anchor, and so ends the narrative.
                this.nextAnchorIndex = node.choices.IndexOf (choice);
            });
        }

        public IEnumerator PlaySingleNode (NarrativeEngineData narrative, NarrativeEngineNode node) {
            // Dispatch compares exact types, so subclasses and other node types play nothing and
            // the loop moves on through anchor 0.
            if (node.GetType () == typeof (NarrativeEngineNodeSpeech)) {
                yield return PlaySingleSpeechNode (narrative, node as NarrativeEngineNodeSpeech);
            }
            else if(node.GetType () == typeof(NarrativeEngineNodeChoice)){
                yield return PlaySingleChoiceNode (narrative, node as NarrativeEngineNodeChoice);
            }
        }

        public IEnumerator PlayFromNode (NarrativeEngineData narrative, NarrativeEngineNode node) {
            while (node != null) {
                // Reset before each node so that speech nodes, which never set it, continue
                // through anchor 0.
                nextAnchorIndex = 0;

                yield return PlaySingleNode (narrative, node);

                node = FindNextNode (narrative, node, nextAnchorIndex);
            }
        }

        public IEnumerator Play (NarrativeEngineData narrative) {
            // Start increments playCount before this coroutine begins, so playId identifies this
            // run.
            int playId = playCount;

            // Advances the narrative's stored hash with xorshift on every play, changing the data
            // object itself.
            narrative.hash = TetraMath.PrngXorshift32 (narrative.hash);

            NarrativeEngineNode startNode = narrative.nodes.FirstOrDefault ((n) => {
                return n.guid == narrative.startNodeGuid;
            });

            if (startNode == null) {
                Debug.LogErrorFormat ("[narrative::player::NarrativeEnginePlayer::Play] Couldnt find a start node for '{0}'", narrative.name);
                yield break;
            }

            Debug.LogFormat ("[narrative::player::NarrativeEnginePlayer::Play] Play narrative '{0}'", narrative.name);
            // The idle and crew pickers prefer what was played least recently.
            GetComponent <NarrativeEnginePlayerData> ().narrativeHistoryBuffer.Add (narrative);

            yield return PlayFromNode (narrative, startNode);

            // Cleared on normal completion unless a newer narrative has started; Stop clears it when interrupted.
            if (playId == playCount) {
                current = null;
            }
        }

        /// <summary>
        /// True while a coroutine handle is held; Stop, or normal completion of the latest run,
        /// clears it.
        /// </summary>
        public bool IsPlaying {
            get {
                return current != null;
            }
        }

        /// <summary>
        /// Set by Start and left unchanged when playback ends or is stopped, so it names the last
        /// narrative started.
        /// </summary>
        public NarrativeEngineData CurrentNarrative {
            get;
            private set;
        }

        Coroutine current;

        int playCount;

        public void Start (NarrativeEngineData narrative) {
            CurrentNarrative = narrative;
            // An earlier run is not stopped here; the increment only keeps it from clearing
            // current when it finishes.
            playCount++;
            current = StartCoroutine (Play (narrative));
        }

        /// <summary>
        /// Looks the id up in narrativesMap; a null, empty or unknown id logs an error and starts
        /// nothing.
        /// </summary>
        public void Start (string narrativeId) {
            bool hasErrors = false;
            NarrativeEngineData narrative = null;

            if (!hasErrors && string.IsNullOrEmpty (narrativeId)) {
                Debug.LogErrorFormat ("[NarrativeEnginePlayer::Start] FAIL - narrative id is null/empty");
                hasErrors = true;
            }

            if (!hasErrors && !GetComponent <NarrativeEnginePlayerData>().narrativesMap.TryGetValue (narrativeId, out narrative)) {
                Debug.LogErrorFormat ("[NarrativeEnginePlayer::Start] FAIL - couldnt find narrative '{0}'", narrativeId);
                hasErrors = true;
            }

            if (!hasErrors) {
                Debug.LogFormat ("[NarrativeEnginePlayer::Start] Play narrative '{0}'", narrativeId);
                Start (narrative);
            }
        }
        
        /// <summary>
        /// Acts only while a run is tracked, and then interrupts every SpeechPlayback in the scene,
        /// whether or not this player started its speech.
        /// </summary>
        public void Stop () {
            if (current != null) {
                StopCoroutine (current);
                current = null;

                var allCharactersInScene = FindObjectsOfType <SpeechPlayback> ();

                for(int i = 0, n = allCharactersInScene.Length; i < n; i++) {
                    var character = allCharactersInScene [i];
                    character.Interrupt ();
                }
            }
        }
	}
}
