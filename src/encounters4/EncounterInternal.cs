/*
 * Runs an encounter as an ordered list of chunks, with one current at a time as indexed by
 * chunksCursor. Play notifies the session and starts the current chunk, Tick moves through the
 * list each frame, and Stop applies the accumulated deltaState to the session. The chunks list
 * must be filled before Play, because Play and TrySkipCurrentChunk index it directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace encounters4 {

    public sealed class Encounter {
        public int id;
        public EncounterType encounterType;
        public GameDataSession session;
        public TetraMath.Random rng;

        public GameStateDelta deltaState;

        public EncounterFaction faction;
        public TetraAiShipType shipType;

        public BattleOutcome battleOutcome;
        public SwordFightOutcome swordFightOutcome;

        public bool IsPlaying { get; private set; }

        /// <summary>
        /// Frame time passed to Tick, stored before any chunk ticks so that chunks such as a delay
        /// can read it through their encounter.
        /// </summary>
        public float dt;

        public Encounter() {
            deltaState = new GameStateDelta();
            chunks = new List<EncounterChunk>(capacity: 4);
        }

        public void TrySkipCurrentChunk() {
            if (chunks[chunksCursor].IsSkippable()) {
                chunks[chunksCursor].Skip();
            }
        }

        public void Play() {
            Debug.LogFormat("[EncounterInternal::Play] id '{0}'", id);
            IsPlaying = true;
            GameData.session.OnReachEncounter(encounterType);
            chunks[chunksCursor].Play();
        }

        public void Stop() {
            Debug.LogFormat("[EncounterInternal::Stop]");
            // Tick never calls Stop, so deltaState reaches the session only here, and survival is
            // reported only while ship health stays above zero.
            session.Add(deltaState);
            if (session.ShipHealthAmount > 0f) {
                GameData.session.OnSurviveEncounter(encounterType);
            }
        }

        /// <summary>
        /// A finished chunk is stopped, and the next one is played and ticked in the same call, so
        /// every chunk after the first gets at least one Tick before its IsPlaying is checked. Once
        /// past the last chunk, Tick does nothing.
        /// </summary>
        public void Tick(float dt) {
            this.dt = dt;
            if (chunksCursor == chunks.Count) {
                return;
            }

            if (!chunks[chunksCursor].IsPlaying()) {
                chunks[chunksCursor].Stop();
                chunksCursor++;

                if (chunksCursor == chunks.Count) {
                    IsPlaying = false;
                    return;
                }
                chunks[chunksCursor].Play();
                Debug.LogFormat("[EncounterInternal::Tick] play {0}/{1}", chunksCursor + 1, chunks.Count);
            }

            chunks[chunksCursor].Tick();
        }

        public int chunksCursor;
        public readonly List<EncounterChunk> chunks;
    }

    public class EncounterChoice {
        public EncounterGUI.ButtonLocation buttonLocation;
        public EncounterGUI.ButtonIcon buttonIcon;
        public string text;

        public List<EncounterChunk> chunks;
    }

    public abstract class EncounterChunk {
        protected readonly Encounter encounter;

        public abstract bool IsPlaying();
        public abstract bool IsSkippable();

        public abstract void Play();
        public abstract void Stop();
        public abstract void Skip();
        public abstract void Tick();

        protected EncounterChunk(Encounter encounter) {
            this.encounter = encounter;
        }
    }
}
