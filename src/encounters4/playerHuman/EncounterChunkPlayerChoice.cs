/*
 * Shows a choice dialog with one button per choice and a summary of net loot, waits for a button
 * press, then queues that choice's chunks. Play builds the GUI and hooks each button to set
 * choiceIndex; IsPlaying stays true while choiceIndex is negative; Stop hides the GUI and indexes
 * choices with choiceIndex, so it must only run after a button was pressed.
 */
using EvbeDex;
using System.Linq;

namespace encounters4.playerHuman {
	public sealed class EncounterChunkPlayerChoice : EncounterChunk {

		readonly string title;
		readonly string description;
		readonly EncounterChoice[] choices;
		readonly GameStateDelta lootGain;
		readonly GameStateDelta lootLose;

		private int choiceIndex = -1;

		public EncounterChunkPlayerChoice(Encounter encounter, string title, string description, EncounterChoice[] choices, GameStateDelta lootGain, GameStateDelta lootLose) : base(encounter) {
			this.title = Singleton<Locale>.Instance.GetString(title);
			this.description = description;
			// ToArray makes a copy, so later changes to the caller's array do not affect the
			// buttons.
			this.choices = choices.ToArray();
			this.lootGain = lootGain ?? new GameStateDelta();
			this.lootLose = lootLose ?? new GameStateDelta();
		}

		public override bool IsPlaying() => choiceIndex < 0;
		public override bool IsSkippable() => false;

		public override void Play()
		{
			// The player cannot afford the loss if any item in lootLose exceeds the amount held;
			// then give-in and trade-accept buttons are hidden and get disabled icons.
			bool canLose = true;
			foreach( var kvp in lootLose.inventoryAmount ) {
				if( kvp.Value > encounter.session.GetInventoryAmount(kvp.Key) ) {
					canLose = false;
					break;
				}
			}

			var gui = SingleInstanceBehavior<EncounterGUI>.Instance
				.ResetLayout()
				.SetTitle(title)
				.SetText(description);

			for( int i = 0, iEnd = choices.Length; i < iEnd; ++i ) {
				var choice = choices[i];

				// The for-loop variable is shared across iterations, so each callback captures its
				// own copy; without it every button would set the final value of i.
				int iScope = i;
				bool buttonVisible = true;
				var buttonIcon = choice.buttonIcon;

				if( !canLose && buttonIcon == EncounterGUI.ButtonIcon.GiveIn ) {
					buttonVisible = false;
					buttonIcon = EncounterGUI.ButtonIcon.GiveInDisabled;
				} else if( !canLose && buttonIcon == EncounterGUI.ButtonIcon.TradeAccept ) {
					buttonVisible = false;
					buttonIcon = EncounterGUI.ButtonIcon.TradeAcceptDisabled;
				}

				gui.SetButtonData(choice.buttonLocation, buttonIcon, Singleton<Locale>.Instance.GetString(choice.text), buttonVisible, () => choiceIndex = iScope);
			}

			var deltaState = lootGain - lootLose;
			if( deltaState != null ) {
				{
					// Truncates to a whole percent: a health delta of 0.255 shows 25, and one
					// smaller than 0.01 in size shows nothing.
					int shipHealthAmountPercent = (int)( 100f * deltaState.shipHealthAmount );
					if( shipHealthAmountPercent != 0 ) {
						gui.AddLootHealth(shipHealthAmountPercent);
					}
				}

				for( int ii = 0, iEnd = Inventory.inventoryTypeArray.Length; ii < iEnd; ++ii ) {
					var type = Inventory.inventoryTypeArray[ii];
					int amount = deltaState.inventoryAmount[type];

					if( amount == 0 ) {
						continue;
					}

					if( type.cargoType != Inventory.CargoType.Invalid ) {
						gui.AddLoot(type.cargoType, amount);
					} else {
						// Non-cargo items are listed by localized name only, without the amount.
						gui.AddEquippable(type, Singleton<Locale>.Instance.GetString(type.GetId()));
					}
				}

				for( int ii = 0, iEnd = deltaState.crewMembers.Count; ii < iEnd; ++ii ) {
					gui.AddEquippableCrewMember(Singleton<Locale>.Instance.GetString("Shop/Hire/Title/" + deltaState.crewMembers[ii].ID));
				}
			}

			gui.Show();
		}
		public override void Stop() {
			SingleInstanceBehavior<EncounterGUI>.Instance.Hide();
			var choice = choices[choiceIndex];
			if( choice.chunks != null ) {
				encounter.chunks.AddRange(choice.chunks);
			}
		}
		public override void Skip() {}
		public override void Tick() {}
	}
}
