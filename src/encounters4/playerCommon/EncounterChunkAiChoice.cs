/*
 * Picks how the AI side reacts from the encounter's faction, the player's karma and a random roll,
 * then queues the chunks registered for that reaction. Play only makes and logs the decision, and
 * IsPlaying is false right away; Stop looks the decision up in choiceChunks and appends those
 * chunks to the encounter's list, so Play has to run before Stop.
 */
using System.Collections.Generic;
using UnityEngine;

namespace encounters4.playerCommon {
	public sealed class EncounterChunkAiChoice : EncounterChunk {

		readonly float playerKarma;
		readonly bool aiCanTrade;
		readonly Dictionary<EncounterOutcome, EncounterChunk[]> choiceChunks;

		/// <summary>
		/// Stays Ignore when no branch in Play sets it, for example a navy ship facing a player
		/// whose karma is not below the known-pirate threshold.
		/// </summary>
		private EncounterOutcome aiChoice = EncounterOutcome.Ignore;

		public EncounterChunkAiChoice(Encounter encounter, Dictionary<EncounterOutcome, EncounterChunk[]> choiceChunks, float playerKarma, bool aiCanTrade) : base(encounter) {
			this.choiceChunks = choiceChunks;
			this.playerKarma = playerKarma;
			this.aiCanTrade = aiCanTrade;
		}

		public override bool IsPlaying() => false;
		public override bool IsSkippable() => false;

		public override void Play()
		{
			switch( encounter.faction ) {
				case EncounterFaction.Civilian:
					if( playerKarma < GameParameters.TweakData.civilianAvoidIfKarmaBelow ) {
						aiChoice = EncounterOutcome.Avoid;
					} else if( aiCanTrade ) {
						aiChoice = EncounterOutcome.Trade;
					}
					break;
				case EncounterFaction.Navy:
					// Example: with karma below the threshold, a roll of 0.5 gives Attack and a
					// roll of 0.9 leaves Ignore.
					if( playerKarma < GameParameters.TweakData.knownPirateIfKarmaBelow && encounter.rng.Rand01() < 0.8f ) {
						aiChoice = EncounterOutcome.Attack;
					}
					break;
				case EncounterFaction.Pirate:
					float r = encounter.rng.Rand01();
					// Known pirates: r below 0.2 attacks; 0.2 to 0.6 trades where trade is allowed.
					// Otherwise the attack chance is 0.5.
					if( playerKarma < GameParameters.TweakData.knownPirateIfKarmaBelow ) {
						if( r < 0.2f ) {
							aiChoice = EncounterOutcome.Attack;
						} else if( r < 0.6f && aiCanTrade ) {
							aiChoice = EncounterOutcome.Trade;
						}
					} else if( r < 0.5f ) {
						aiChoice = EncounterOutcome.Attack;
					}
					break;
				default:
					Debug.LogErrorFormat("[EncounterUtils::CalcEncounterOutcome] unhandled encounter faction '{0}'", encounter.faction);
					break;
			}
			Debug.LogFormat("[EncounterChunkAiChoice::Play] choice '{0}'", aiChoice);
		}
		public override void Stop()
		{
			// The dictionary needs an entry for whatever outcome Play chose, Ignore included,
			// because the indexer throws on a missing key.
			var chunks = choiceChunks[aiChoice];
			encounter.chunks.AddRange(chunks);
		}
		public override void Skip() {}
		public override void Tick() {}
	}
}
