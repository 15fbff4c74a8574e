/*
 * Marks a random crew member sick through the session, using the encounter's random generator, and
 * reports itself finished at once.
 */
namespace encounters4.playerHuman {
	public sealed class EncounterChunkSickCrewMember : EncounterChunk {

		public EncounterChunkSickCrewMember(Encounter encounter) : base(encounter) {}

		public override bool IsPlaying() => false;
		public override bool IsSkippable() => false;
		public override void Play() => encounter.session.MakeRandomCrewMemberSick(encounter.rng);
		public override void Stop() {}
		public override void Skip() {}
		public override void Tick() {}
	}
}
