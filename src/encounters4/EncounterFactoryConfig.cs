/*
 * Bundles a GUI delay with one chunk-creator object for each encounter chunk kind: sword fight,
 * port, narrative, battle, AI choice, player choice, delta change and sick crew member.
 */
namespace encounters4 {

    public sealed class EncounterFactoryConfig {
        public float guiDelay;
        public CreateChunkSwordFight CreateChunkSwordFight;
        public CreateChunkGotoPort CreateChunkGotoPort;
        public CreateChunkNarrative CreateChunkNarrative;
        public CreateChunkBattle CreateChunkBattle;
        public CreateChunkAiChoice CreateChunkAiChoice;
        public CreateChunkPlayerChoice CreateChunkPlayerChoice;
        public CreateChunkDeltaChange CreateChunkDeltaChange;
        public CreateChunkSickCrewMember CreateChunkSickCrewMember;
    }

}
