/*
 * Sends the player into the battle scene and, if the encounter's battle outcome includes a player
 * victory, credits the cannons fired during this battle and queues the win chunk.
 */
using GameParameters;
using UnityEngine;

namespace encounters4.playerHuman {
	public sealed class EncounterChunkBattle : EncounterChunk {

		readonly EncounterChunk battleWinChunk;

		private int cannonsFiredOnEnter;

		public EncounterChunkBattle(Encounter encounter, EncounterChunk battleWinChunk) : base(encounter) {
			this.battleWinChunk = battleWinChunk;
		}

		public override bool IsPlaying() => TetraScenes.IsChangingScene;
		public override bool IsSkippable() => false;

		public override void Play()
		{
			// Snapshot of the per-ship running total, so Stop counts only this battle's shots: 12
			// at entry and 20 at Stop credits 8.
			cannonsFiredOnEnter = GameData.session.ShipUnlockData.numCannonsFired[GameData.session.PlayerShipId];
			TetraScenes.LoadShipViewBattleMode();
		}
		public override void Stop() {
			if( ( encounter.battleOutcome & BattleOutcome.PlayerVictory ) != 0 ) {
				int cannonsFired = GameData.session.ShipUnlockData.numCannonsFired[GameData.session.PlayerShipId] - cannonsFiredOnEnter;
				GameData.session.OnBattleVictory(encounter.faction, cannonsFired);
				encounter.chunks.Add(battleWinChunk);
			}
		}
		public override void Skip() {}
		public override void Tick() {}
	}
}
