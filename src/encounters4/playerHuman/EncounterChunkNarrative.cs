/*
 * Starts a narrative by id and, when waitUntilFinished is set, reports itself as playing only
 * while the narrative engine is still running that same narrative.
 */
using narrative.engine;

namespace encounters4.playerHuman {
	public sealed class EncounterChunkNarrative : EncounterChunk {

		readonly string narrativeId;
		readonly bool waitUntilFinished;

		public EncounterChunkNarrative(Encounter encounter, string narrativeId, bool waitUntilFinished = true) : base(encounter) {
			this.narrativeId = narrativeId;
			this.waitUntilFinished = waitUntilFinished;
		}

		public override bool IsPlaying() {
			// With waiting off, the chunk counts as done right after Play while the narrative
			// keeps running.
			if( !waitUntilFinished ) {
				return false;
			}
			if( !NarrativeEnginePlayer.Instance.IsPlaying ) {
				return false;
			}
			if( NarrativeEnginePlayer.Instance.CurrentNarrative.id != narrativeId ) {
				return false;
			}
			return true;
		}
		public override bool IsSkippable() => true;

		public override void Play() => NarrativeEnginePlayer.Instance.Start(narrativeId);
		public override void Stop() {}
		public override void Skip()
		{
			// The id check keeps Skip from stopping a different narrative that has started since.
			if( NarrativeEnginePlayer.Instance.IsPlaying && NarrativeEnginePlayer.Instance.CurrentNarrative.id == narrativeId ) {
				NarrativeEnginePlayer.Instance.Stop();
			}
		}
		public override void Tick() {}
	}
}
