/*
 * Holds the session, AI ship type, encounter data entry, the encounter and its gain and lose state
 * deltas as one mutable object.
 */
using GameParameters;
using static GameParameters.EncounterData;

namespace encounters4 {
	public sealed class EncounterBuildContext {
		public GameDataSession session;

		public TetraAiShipType shipType;
		public EncounterDataEntry encounterData;

		public Encounter encounter;

		public GameStateDelta deltaGain;
		public GameStateDelta deltaLose;
	}
}
