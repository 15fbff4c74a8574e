/*
 * Starts a crew narrative when the player clicks a character, and declares the editor attributes
 * and serializable graph types that narratives are stored as. Outside gameplay, a click casts the
 * controller's last ray up to 10 units; hitting a SpeechPlayback interrupts it if it is talking,
 * or else silences every speaker and starts a narrative picked for that character from the ship's
 * state. A narrative is a ScriptableObject holding choice and speech nodes keyed by guid, with
 * connections pairing two node guids and two anchor indices.
 */
using System;
using System.Linq;
using UnityEngine;

namespace narrative.engine
{
    public sealed class NarrativeEngineCharacterInteraction : MonoBehaviour
    {
        public GvrPointerPhysicsRaycaster controllerRaycaster;
        
        private CaptainsCabinLogic captainsCabinLogic;
        private SpeechPlayback[] speechPlaybacks;
        
        private NarrativeEnginePlayer player;
        private NarrativeEnginePlayerData playerData;

        private void Awake()
        {
            this.player = GetComponent<NarrativeEnginePlayer>();
            this.playerData = GetComponent<NarrativeEnginePlayerData>();
        }
        
        private void Start()
        {
            this.captainsCabinLogic = GetComponent<CaptainsCabinLogic>();
            // The speaker list is gathered once at Start, so SpeechPlayback objects created later
            // are not interrupted by a click.
            this.speechPlaybacks = FindObjectsOfType<SpeechPlayback>();
        }

        /// <summary>
        /// Keeps whichever narrative has the lower last index in the history buffer, i.e. the one
        /// heard longer ago; ties and an empty buffer keep current. With history [idle, lowFood],
        /// current lowFood (index 1) and candidate idle (index 0), idle wins.
        /// </summary>
        private NarrativeEngineData PickNarrative(NarrativeEngineData candidate, NarrativeEngineData current)
        {
            if (current == null)
                return candidate;
                
            if (playerData.narrativeHistoryBuffer.Any() && playerData.narrativeHistoryBuffer.LastIndexOf(candidate) < playerData.narrativeHistoryBuffer.LastIndexOf(current))
            {
                return candidate;
            }
                
            return current;
        }
        
        /// <summary>
        /// Conditions are checked in a fixed order (sick crew, low ship health, low food, low ammo)
        /// and idle is always offered last, each competing with the winner so far; with an empty
        /// history the first true condition wins, and idle wins only when no condition holds.
        /// </summary>
        private NarrativeEngineData PickNarrative(NarrativeEngineData narrativeCrewSickness, NarrativeEngineData narrativeLowShipHealth, NarrativeEngineData narrativeLowFood,
            NarrativeEngineData narrativeLowAmmo, NarrativeEngineData narrativeIdle)
        {
            NarrativeEngineData narrative = null;
            
            if (GameData.session.CrewMemberData.Any(c => c.IsSick))
            {
                narrative = PickNarrative(narrativeCrewSickness, narrative);
            }
            // Thresholds come from TweakData, and each test is strictly less than.
            if (GameData.session.ShipHealthAmount < GameParameters.TweakData.alarmingLowShipHealth) {
                narrative = PickNarrative(narrativeLowShipHealth, narrative);
            }
            if (GameData.session.GetInventoryAmount(Inventory.CargoType.Food) < GameParameters.TweakData.alarmingLowFood) {
                narrative = PickNarrative(narrativeLowFood, narrative);
            }
            if (GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo) < GameParameters.TweakData.alarmingLowAmmo) {
                narrative = PickNarrative(narrativeLowAmmo, narrative);
            }

            narrative = PickNarrative(narrativeIdle, narrative);
            

            return narrative;
        }
        
        private void Update()
        {
            if (captainsCabinLogic.IsInGameplay)
                return;
            
            if (!TetraHelpers.IsClick())
                return;
            
            RaycastHit hit;
            var ray = controllerRaycaster.GetLastRay().ray;
            Physics.Raycast(ray, out hit, 10.0f);
            
            // A null collider means the ray hit nothing within range.
            if (hit.collider == null) return;

            var speechPlayback = hit.collider.gameObject.GetComponent<SpeechPlayback>();
            if (speechPlayback == null)
                return;

            // A click on a character who is talking only stops that speech; a second click is
            // needed to start a new narrative.
            if (speechPlayback.IsSpeaking)
            {
                speechPlayback.Interrupt();
                return;
            }

            // Every speaker found at Start is silenced before the new narrative begins.
            for (var i = 0; i < speechPlaybacks.Length; ++i)
            {
                speechPlaybacks[i].Interrupt();
            }

            NarrativeEngineData narrative = null;
            
            // Character ids are matched as exact strings; any other id leaves narrative null, and
            // it is passed to player.Start as is.
            if (speechPlayback.characterId == "BigBob")
            {
                narrative = PickNarrative(playerData.narrativeCrewSicknessBigBob, playerData.narrativeLowShipHealthBigBob, playerData.narrativeLowFoodBigBob, playerData.narrativeLowAmmoBigBob, playerData.narrativeIdleBigBob);
            }
            else if (speechPlayback.characterId == "HawkEye")
            {
                narrative = PickNarrative(playerData.narrativeCrewSicknessHawkEye, playerData.narrativeLowShipHealthHawkEye, playerData.narrativeLowFoodHawkEye, playerData.narrativeLowAmmoHawkEye, playerData.narrativeIdleHawkEye);
            }
            else if (speechPlayback.characterId == "Kregar")
            {
                narrative = PickNarrative(playerData.narrativeCrewSicknessKregar, playerData.narrativeLowShipHealthKregar, playerData.narrativeLowFoodKregar, playerData.narrativeLowAmmoKregar, playerData.narrativeIdleKregar);
            }
            
            player.Start(narrative);
        }
    }
    
    /// <summary>
    /// Attaches a display name to a class or method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class NarrativeEditorNameAttribute : Attribute
    {
        public string editorName { get; private set; }

        public NarrativeEditorNameAttribute(string editorName)
        {
            this.editorName = editorName;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class NarrativeEditorPriorityAttribute : Attribute
    {
        public int priority { get; private set; }

        public NarrativeEditorPriorityAttribute(int priority)
        {
            this.priority = priority;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class NarrativeEditorIsUniqueAttribute : Attribute
    {
    }

    /// <summary>
    /// Typed constants for a connection end: In converts to 0 and Out to 1 through the implicit int
    /// operator, so they can be used directly as array indices.
    /// </summary>
    public sealed class NarrativeEngineConnectionAnchor
    {
        public static readonly NarrativeEngineConnectionAnchor In = new NarrativeEngineConnectionAnchor(0);
        public static readonly NarrativeEngineConnectionAnchor Out = new NarrativeEngineConnectionAnchor(1);
        
        private int value;
        
        private NarrativeEngineConnectionAnchor(int value)
        {
            this.value = value;
        }

        public static implicit operator int(NarrativeEngineConnectionAnchor index)
        {
            return index.value;
        } 
    }
    
    [Serializable]
    public sealed class NarrativeEngineConnection
    {
        public string guid;
        /// <summary>
        /// Both arrays have two slots, one per end of the connection, matched by position.
        /// </summary>
        public string[] nodeGuids = new string[2];
        public int[] anchorIndex = new int[2];
    }
    
    [Serializable]
    public abstract class NarrativeEngineNode
    {
        public string guid;

        public NarrativeEngineNode Clone()
        {
            // MemberwiseClone is shallow, so a cloned node shares its lists and other reference
            // fields with the original.
            return (NarrativeEngineNode)base.MemberwiseClone();
        }
    }

    [Serializable]
    public sealed class NarrativeEngineLine
    {
        public string guid;
        public int randomWeight;

        public string audio;
        public System.Collections.Generic.List<float> markers;
        public System.Collections.Generic.List<string> triggerIds;
    }

    [Serializable]
    public sealed class NarrativeEngineNodeSpeech : NarrativeEngineNode
    {
        public System.Collections.Generic.List<NarrativeEngineLine> lines;
    }

    [Serializable]
    public sealed class NarrativeEngineChoice
    {
        public string guid;
        public string text;
        public string triggerId;
    }

    [Serializable]
    public sealed class NarrativeEngineNodeChoice : NarrativeEngineNode
    {
        public string title;
        public string text;
        public string handler;
        public System.Collections.Generic.List<NarrativeEngineChoice> choices;
    }

    public sealed class NarrativeEngineData : ScriptableObject
    {
        public string guid;
        public uint hash;
        public string id;
        public string startNodeGuid;
        public System.Collections.Generic.List<NarrativeEngineNodeChoice> choiceNodes;
        public System.Collections.Generic.List<NarrativeEngineNodeSpeech> speechNodes;
        public System.Collections.Generic.List<NarrativeEngineConnection> connections;

        /// <summary>
        /// Yields every choice node and then every speech node, lazily on each enumeration; each
        /// list's length is read when its loop starts.
        /// </summary>
        public System.Collections.Generic.IEnumerable<NarrativeEngineNode> nodes
        {
            get
            {
                for (int i = 0, n = choiceNodes.Count; i < n; ++i) yield return choiceNodes[i];
                for (int i = 0, n = speechNodes.Count; i < n; ++i) yield return speechNodes[i];
            }
        }
    }
    
    public abstract class NarrativeEngineNodeHandler : MonoBehaviour
    {
        public delegate void OnNarrativeEngineNodeChoiceSelected(NarrativeEngineChoice choice);

        /// <summary>
        /// Implementations run as a coroutine for one choice node and report the picked choice
        /// through callback.
        /// </summary>
        public abstract System.Collections.IEnumerator PlayNode(NarrativeEngineData narrative, NarrativeEngineNodeChoice node, OnNarrativeEngineNodeChoiceSelected callback);
    }
}
