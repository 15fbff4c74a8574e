/*
 * Composes chunks. A sequential chunk plays its children one after another, a parallel chunk runs
 * them together until each finishes, and a delay chunk waits out a span of encounter time. Both
 * composites copy their input arrays and advance a private cursor, and each counts as playing
 * until that cursor passes the last child.
 */
using System.Linq;

namespace encounters4.playerCommon {
    public sealed class EncounterChunkSequential : EncounterChunk {
        private int chunksCursor;
        private readonly EncounterChunk[] chunks;

        public EncounterChunkSequential(Encounter encounter, EncounterChunk[] chunksSequential) : base(encounter) {
            chunks = chunksSequential.ToArray();
        }

        public override bool IsPlaying() {
            return chunksCursor < chunks.Length;
        }

        public override bool IsSkippable() {
            // Checks every child, including ones already finished, whereas the parallel chunk
            // checks only those still running.
            return chunks.All(o => o.IsSkippable());
        }

        public override void Play() {
            // Needs at least one child, because with an empty array this index throws.
            chunks[chunksCursor].Play();
        }

        public override void Stop() {
        }

        public override void Skip() {
            chunks[chunksCursor].Skip();
        }

        public override void Tick() {
            if (chunksCursor == chunks.Length) {
                return;
            }

            if (!chunks[chunksCursor].IsPlaying()) {
                chunks[chunksCursor].Stop();
                chunksCursor++;

                if (chunksCursor == chunks.Length) {
                    return;
                }
                chunks[chunksCursor].Play();
            }

            chunks[chunksCursor].Tick();
        }
    }

    public sealed class EncounterChunkParallel : EncounterChunk {
        private int chunksCursor;
        private readonly EncounterChunk[] chunks;

        public EncounterChunkParallel(Encounter encounter, EncounterChunk[] chunksParallel) : base(encounter) {
            chunks = chunksParallel.ToArray();
        }

        public override bool IsPlaying() {
            return chunksCursor < chunks.Length;
        }

        public override bool IsSkippable() {
            for (int a = chunksCursor, b = chunks.Length; a < b; a++) {
                if (!chunks[a].IsSkippable()) {
                    return false;
                }
            }
            return true;
        }

        public override void Play() {
            for (int a = chunksCursor, b = chunks.Length; a < b; a++) {
                chunks[a].Play();
            }
        }

        public override void Stop() {
        }

        public override void Skip() {
            for (int a = chunksCursor, b = chunks.Length; a < b; a++) {
                chunks[a].Skip();
            }
        }

        public override void Tick() {
            for (int a = chunksCursor, b = chunks.Length; a < b; a++) {
                var chunk = chunks[a];
                if (!chunk.IsPlaying()) {
                    chunk.Stop();
                    // Compacts the running range: the chunk at the cursor moves into the finished
                    // slot, and the cursor advances. With A, B, C at cursor 0 and B done, A ticks,
                    // then B is stopped and overwritten, giving A, A, C with A and C running from
                    // index 1. A is not ticked twice, because its new slot has already been
                    // passed.
                    chunks[a] = chunks[chunksCursor];
                    chunksCursor++;
                } else {
                    chunks[a].Tick();
                }
            }
        }
    }

    public sealed class EncounterChunkDelay : EncounterChunk {
        private float elapsed;
        private readonly float duration;

        public EncounterChunkDelay(Encounter encounter, float delay) : base(encounter) {
            duration = delay;
        }

        public override bool IsPlaying() {
            return elapsed < duration;
        }

        public override bool IsSkippable() {
            return true;
        }

        public override void Play() {
        }

        public override void Stop() {
        }

        public override void Skip() {
            // Skipping jumps elapsed to duration, so the chunk reports finished at its owner's
            // next check.
            elapsed = duration;
        }

        public override void Tick() {
            // With duration 1 and dt 0.4, elapsed goes 0.4, 0.8, 1.2, and the chunk stops after
            // the third tick. A duration of zero or less finishes at once.
            elapsed += encounter.dt;
        }
    }
}
