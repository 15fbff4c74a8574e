/*
 * Loads the port scene with a loot table and, on Stop, reports any rise in normalized ship health
 * since entry as a repair.
 */
using GameParameters;
using UnityEngine;

namespace encounters4.playerHuman {
	public sealed class EncounterChunkGotoPort : EncounterChunk {

		LootTable.LootTableEntry lootTable;

		private float shipHealthAmountPercentOnEnter;

		public EncounterChunkGotoPort(Encounter encounter, LootTable.LootTableEntry lootTable) : base(encounter) {
			this.lootTable = lootTable;
		}

		public override bool IsPlaying() => TetraScenes.IsChangingScene;
		public override bool IsSkippable() => false;

		public override void Play()
		{
			shipHealthAmountPercentOnEnter = GameData.session.ShipHealthAmountNormalized;
			TetraScenes.LoadPort(lootTable);
		}
		public override void Stop()
		{
			// Health going from 0.4 to 0.9 reports 0.5; an unchanged or lower value reports
			// nothing.
			float shipHealthAmountRepaired = GameData.session.ShipHealthAmountNormalized - shipHealthAmountPercentOnEnter;
			if( shipHealthAmountRepaired > 0 ) {
				GameData.session.OnRepairShip(shipHealthAmountRepaired);
			}
		}
		public override void Skip() {}
		public override void Tick() {}
	}
}
