/*
 * Supplies chunk types for the player AI encounter flow. The narrative and player-choice chunks
 * count ticks and report playing for three of them, logging each step. The battle and no-choice
 * chunks report not playing from the start, so their owner stops them on its next check. None of
 * these chunks can be skipped, and their Stop and Skip do nothing.
 */
using System.Linq;
using UnityEngine;

namespace encounters4.playerAi {

    public sealed class EncounterChunkNarrative : EncounterChunk {
        private readonly string narrativeId;
        private int ticks;

        public EncounterChunkNarrative(Encounter encounter, string narrativeId) : base(encounter) {
            this.narrativeId = narrativeId;
        }

        /// <summary>
        /// Counts up from zero. Inside Encounter, the call that plays this chunk also ticks it to
        /// 1, ticks 2 and 3 follow, and the fourth call finds it finished, so it spans four owner
        /// ticks.
        /// </summary>
        public override bool IsPlaying() {
            return ticks < 3;
        }

        public override bool IsSkippable() {
            return false;
        }

        public override void Play() {
            Debug.LogFormat("[encounters4.playerAi.EncounterInternalChunkNarrative.Play] narrative '{0}'", narrativeId);
        }

        public override void Stop() {
        }

        public override void Skip() {
        }

        public override void Tick() {
            ticks++;
            Debug.LogFormat("[encounters4.playerAi.EncounterInternalChunkNarrative.Tick] '{0}' narrative '{1}'", ticks, narrativeId);
        }
    }

    public sealed class EncounterChunkBattle : EncounterChunk {
        public EncounterChunkBattle(Encounter encounter, EncounterChunk battleWinChunk, EncounterChunk battleWhiteFlagChunk) : base(encounter) {
        }

        public override bool IsPlaying() {
            // Always false, so Encounter plays and ticks this chunk once, then stops it on the
            // following tick.
            return false;
        }

        public override bool IsSkippable() {
            return false;
        }

        public override void Play() {
        }

        public override void Stop() {
        }

        public override void Skip() {
        }

        public override void Tick() {
        }
    }

    public sealed class EncounterChunkPlayerChoice : EncounterChunk {
        private readonly EncounterChoice[] choices;
        private int ticks;

        public EncounterChunkPlayerChoice(Encounter encounter, string description, EncounterChoice[] choices) : base(encounter) {
            // Copies the caller's array so later changes to it do not reach this chunk; a null
            // choices array makes ToArray throw.
            this.choices = choices.ToArray();
        }

        public override bool IsPlaying() {
            return ticks < 3;
        }

        public override bool IsSkippable() {
            return false;
        }

        public override void Play() {
            Debug.LogFormat("[encounters4.playerAi.EncounterInternalChunkPlayerChoice.Play]");
        }

        public override void Stop() {
        }

        public override void Skip() {
        }

        public override void Tick() {
            ticks++;
            Debug.LogFormat("[encounters4.playerAi.EncounterInternalChunkPlayerChoice.Tick] '{0}'", ticks);
        }
    }

    public sealed class EncounterChunkPlayerNoChoice : EncounterChunk {
        public EncounterChunkPlayerNoChoice(Encounter encounter, string description) : base(encounter) {
        }

        /// <summary>
        /// Reports finished at once, just like the battle chunk, so it occupies a single owner
        /// tick.
        /// </summary>
        public override bool IsPlaying() {
            return false;
        }

        public override bool IsSkippable() {
            return false;
        }

        public override void Play() {
        }

        public override void Stop() {
        }

        public override void Skip() {
        }

        public override void Tick() {
        }
    }
}
