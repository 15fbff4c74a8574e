/*
 * Loads the sword fight scene and, on Stop, appends the chunks mapped to the encounter's recorded
 * sword fight outcome.
 */
using GameParameters;
using System.Collections.Generic;

namespace encounters4.playerHuman {
	public sealed class EncounterChunkSwordFight : EncounterChunk {

		readonly Dictionary<SwordFightOutcome, EncounterChunk[]> outcomes;

		public EncounterChunkSwordFight(Encounter encounter, Dictionary<SwordFightOutcome, EncounterChunk[]> outcomes) : base(encounter) {
			this.outcomes = outcomes;
		}

		public override bool IsPlaying() => TetraScenes.IsChangingScene;
		public override bool IsSkippable() => false;

		public override void Play() => TetraScenes.LoadSwordFight();

		public override void Stop() {
			EncounterChunk[] outcome;
			// TryGetValue means an outcome with no entry adds no chunks instead of throwing.
			if( outcomes.TryGetValue(encounter.swordFightOutcome, out outcome) ) {
				encounter.chunks.AddRange(outcome);
			}
		}

		public override void Skip() {}
		public override void Tick() {}
	}
}
