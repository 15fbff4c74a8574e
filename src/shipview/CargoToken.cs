/*
 * Holds an amount of one cargo type tied to the CommonCargoTracker and settles it back later.
 * Returning gives the amount back as borrowed cargo, or adds it as new cargo if marked untracked,
 * while permanent removal consumes it; both settle to zero.
 */
using EvbeDex;
using UnityEngine;

namespace shipview {
	public class CargoToken
	{
		private CommonCargoTracker cargoTracker;
		private Inventory.CargoType cargoType;
		private int amount;
		private bool unTrackedByCommonCargoTracker;

		public CargoToken(Inventory.CargoType type, int amount = 0) {
			cargoTracker = SingletonBehavior<CommonCargoTracker>.Instance;
			cargoType = type;
			this.amount = amount;
		}
		
		public Inventory.CargoType GetCargoType() {
			return cargoType;
		}

		public int GetAmount() {
			return amount;
		}

		public bool IsEmpty => amount == 0;

		public void IncreaseAmount(int increaseWith = 1, bool isUntrackedCargo = false) {
			if (isUntrackedCargo) {
				// The flag is never cleared, so a single untracked increase makes the whole amount
				// be added rather than returned.
				unTrackedByCommonCargoTracker = true;
			}
			amount += increaseWith;
		}

		public void ReturnContentToCargoHold() {
			if (!unTrackedByCommonCargoTracker) {
				cargoTracker.ReturnCargo(amount, cargoType);
			}
			else {
				cargoTracker.AddCargo(amount, cargoType);
			}
			amount = 0;
		}

		public void PermanentlyRemoveContent() {
			cargoTracker.ConsumeBorrowedCargo(amount, cargoType);
			amount = 0;
		}
	}
}
