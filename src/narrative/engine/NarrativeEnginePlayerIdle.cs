/*
 * Starts filler narratives when nobody has spoken for awkardSilenceDuration seconds. Update holds
 * the shared idle timer at zero while the player runs or any cached SpeechPlayback speaks, and
 * once the timer passes the limit it calls BreakTheSilence. That method checks crew sickness, ship
 * health, food and ammo, draws one candidate from each matching pool and from the idle pool, and
 * keeps whichever was played least recently. Each pool is a shuffled copy consumed from the front
 * and refilled when empty, so every entry is drawn once before any repeats.
 */
using EvbeDex;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace narrative.engine {
    [RequireComponent (typeof (NarrativeEnginePlayer))]
    [RequireComponent (typeof (NarrativeEnginePlayerData))]
    public sealed class NarrativeEnginePlayerIdle : MonoBehaviour {
        public bool IsPlaying {
            get {
                return currentNarrative != null;
            }
        }

        /// <summary>
        /// Seconds of silence, from 0.1 to 17, before an idle narrative starts.
        /// </summary>
        [Range (0.1f, 17)]
        public float awkardSilenceDuration = 7;

        NarrativeEnginePlayer player;
        NarrativeEnginePlayerData playerData;

        List<NarrativeEngineData> narrativeLowAmmoShuffled;
        List<NarrativeEngineData> narrativeLowFoodShuffled;
        List<NarrativeEngineData> narrativeLowShipHealthShuffled;
        List<NarrativeEngineData> narrativeCrewSicknessShuffled;
        List<NarrativeEngineData> narrativeIdleShuffled;

        int idleNarrativesShuffledCursor;
        /// <summary>
        /// The narrative this component last started; cleared once the player's CurrentNarrative is
        /// something else.
        /// </summary>
        NarrativeEngineData currentNarrative;
        SpeechPlayback[] speechPlaybacks;
        TetraMath.Random rng;

        void Awake () {
            player = GetComponent <NarrativeEnginePlayer> ();
            playerData = GetComponent<NarrativeEnginePlayerData>();
            rng = new TetraMath.Random();
        }

        void Start () {
            // Cached once, so SpeechPlayback objects created later are not checked for speech.
            speechPlaybacks = FindObjectsOfType <SpeechPlayback> ();
        }

        void Update () {
            // -- If we're still talking don't bother getting bored yet.
            if (player.IsPlaying || speechPlaybacks.Any (o => o.IsSpeaking)) {
                playerData.ResetIdleElapsed();
            }

            // -- If the player is currently talking and it's not one of us then make sure we know that we're not talking anymore.
            if (currentNarrative != null && currentNarrative != player.CurrentNarrative) {
                this.currentNarrative = null;
            }

            // -- Time to start babbling again.
            if (playerData.idleElapsed > this.awkardSilenceDuration) {
                playerData.ResetIdleElapsed();
                BreakTheSilence ();
            }
        }

        void TryReplaceNarrative (List<NarrativeEngineData> candidateNarratives, ref List<NarrativeEngineData> candidateNarrativesShuffled, ref NarrativeEngineData currentNarrative) {
            // Refills with a fresh shuffle of the pool when the pile is absent or used up.
            if (candidateNarrativesShuffled == null || !candidateNarrativesShuffled.Any ()) {
                // An empty candidate list still gives an empty pile, so there is nothing to
                // draw.
                candidateNarrativesShuffled = rng.Shuffle (candidateNarratives.ToList ());
            }

            if (!candidateNarrativesShuffled.Any ()) {
                return;
            }

            NarrativeEngineData conditionIdleChangedToLowFood = candidateNarrativesShuffled [0];
            // The drawn entry is removed even when it does not replace the current pick.
            candidateNarrativesShuffled.RemoveAt (0);

            if (currentNarrative == null) {
                currentNarrative = conditionIdleChangedToLowFood;
            } else if (playerData.narrativeHistoryBuffer.Any () && playerData.narrativeHistoryBuffer.LastIndexOf (conditionIdleChangedToLowFood) < playerData.narrativeHistoryBuffer.LastIndexOf (currentNarrative)) {
                currentNarrative = conditionIdleChangedToLowFood;
            }
        }

        void BreakTheSilence () {
            NarrativeEngineData conditionIdleChangedToLowFood = null;

            if (GameData.session.CrewMemberData.Any (c => c.IsSick)) {
                TryReplaceNarrative (playerData.narrativeCrewSickness, ref narrativeCrewSicknessShuffled, ref conditionIdleChangedToLowFood);
            }

            if (GameData.session.ShipHealthAmount < GameParameters.TweakData.alarmingLowShipHealth) {
                TryReplaceNarrative (playerData.narrativeLowShipHealth, ref narrativeLowShipHealthShuffled, ref conditionIdleChangedToLowFood);
            }

            if (GameData.session.GetInventoryAmount ((Inventory.InventoryType) Inventory.CargoType.Food) < GameParameters.TweakData.alarmingLowFood) {
                TryReplaceNarrative (playerData.narrativeLowFood, ref narrativeLowFoodShuffled, ref conditionIdleChangedToLowFood);
            }

            if (GameData.session.GetInventoryAmount ((Inventory.InventoryType) Inventory.CargoType.Ammo) < GameParameters.TweakData.alarmingLowAmmo) {
                TryReplaceNarrative (playerData.narrativeLowAmmo, ref narrativeLowAmmoShuffled, ref conditionIdleChangedToLowFood);
            }

            // The idle pool is always drawn last, so it competes with any condition pick and
            // stands alone when no condition holds.
            TryReplaceNarrative (playerData.narrativeIdle, ref narrativeIdleShuffled, ref conditionIdleChangedToLowFood);
            if (conditionIdleChangedToLowFood == null) {
                return;
            }
            Debug.LogFormat ("[NarrativeEnginePlayerIdle::BreakTheSilence] Play idle narrative '{0}'", conditionIdleChangedToLowFood.id);

            this.currentNarrative = conditionIdleChangedToLowFood;
            this.player.Start (conditionIdleChangedToLowFood);
        }

        public void StopIdleNarrative () {
            // Stops only while the player is still on the narrative this component started,
            // leaving other narratives running.
            if (this.player.CurrentNarrative == this.currentNarrative) {
                this.player.Stop ();
            }
        }
    }
}
