/*
 * Holds narrative data shared by the player and the idle picker. Awake loads every
 * NarrativeEngineData under the Resources folder Narratives into a map keyed by id and creates the
 * history list. Update adds each frame's delta time to idleElapsed until ResetIdleElapsed zeroes
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace narrative.engine {
	public sealed class NarrativeEnginePlayerData : MonoBehaviour {
        /// <summary>
        /// Used as the initial capacity of the history list.
        /// </summary>
        public const int NARRATIVE_HISTORY_BUFFER_SIZE = 16;

        [HideInInspector]
        public List <NarrativeEngineData> narrativeHistoryBuffer;

        [HideInInspector]
        public Dictionary<string, NarrativeEngineData> narrativesMap;

		/// <summary>
		/// Condition pools read by NarrativeEnginePlayerIdle; an empty list is allowed and simply
		/// yields no pick.
		/// </summary>
		public List<NarrativeEngineData> narrativeLowAmmo;
		public List<NarrativeEngineData> narrativeLowFood;
		public List<NarrativeEngineData> narrativeLowShipHealth;
		public List<NarrativeEngineData> narrativeCrewSickness;
		public List<NarrativeEngineData> narrativeIdle;

		public NarrativeEngineData narrativeLowAmmoBigBob;
		public NarrativeEngineData narrativeLowFoodBigBob;
		public NarrativeEngineData narrativeLowShipHealthBigBob;
		public NarrativeEngineData narrativeCrewSicknessBigBob;
		public NarrativeEngineData narrativeIdleBigBob;

		public NarrativeEngineData narrativeLowAmmoHawkEye;
		public NarrativeEngineData narrativeLowFoodHawkEye;
		public NarrativeEngineData narrativeLowShipHealthHawkEye;
		public NarrativeEngineData narrativeCrewSicknessHawkEye;
		public NarrativeEngineData narrativeIdleHawkEye;

		public NarrativeEngineData narrativeLowAmmoKregar;
		public NarrativeEngineData narrativeLowFoodKregar;
		public NarrativeEngineData narrativeLowShipHealthKregar;
		public NarrativeEngineData narrativeCrewSicknessKregar;
		public NarrativeEngineData narrativeIdleKregar;

        public float idleElapsed { get; private set; }

        /// <summary>
        /// ToDictionary throws if two loaded narratives share an id, so ids must be unique across
        /// the folder.
        /// </summary>
        void Awake () {
            // -- Create one large map of unique Narrative names to NarrativeData.
            narrativesMap = Resources.LoadAll<NarrativeEngineData>("Narratives").ToDictionary (n => n.id, n => n);
            this.narrativeHistoryBuffer = new List<NarrativeEngineData>(NARRATIVE_HISTORY_BUFFER_SIZE);
        }

        void Update () {
            // Summing Time.deltaTime makes this scaled game time in seconds.
            idleElapsed += Time.deltaTime;
        }

        public void ResetIdleElapsed () {
            this.idleElapsed = 0;
        }
	}
}
