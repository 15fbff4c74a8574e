/*
 * Adds a fixed state delta to the encounter and, when the battle outcome includes a player
 * victory, reports each positive cargo amount in that delta as stolen cargo.
 */
using GameParameters;
using UnityEngine;

namespace encounters4.playerHuman {
	public sealed class EncounterChunkDeltaChange : EncounterChunk {

		readonly GameStateDelta deltaChange;

		public EncounterChunkDeltaChange(Encounter encounter, GameStateDelta deltaChange) : base(encounter) {
			this.deltaChange = deltaChange;
		}

		public override bool IsPlaying() => false;
		public override bool IsSkippable() => false;

		public override void Play()
		{
			encounter.deltaState += deltaChange;

			if( ( encounter.battleOutcome & BattleOutcome.PlayerVictory ) != 0 ) {
				for( int ii = 0, iEnd = Inventory.inventoryTypeArray.Length; ii < iEnd; ++ii ) {
					var type = Inventory.inventoryTypeArray[ii];
					if( type.mainType != Inventory.MainType.Cargo ) {
						continue;
					}

					// Only cargo gains count as theft: a delta of +5 of one cargo and -3 of
					// another reports just the 5.
					int amount = deltaChange.inventoryAmount[type];
					if( amount <= 0 ) {
						continue;
					}

					GameData.session.OnCargoSteal(type.cargoType, amount);
				}
			}
		}

		public override void Stop() {}
		public override void Skip() {}
		public override void Tick() {}
	}
}
