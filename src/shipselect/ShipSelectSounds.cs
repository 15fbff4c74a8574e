/*
 * Plays ship select sound effects through MasterAudio at this object's transform, called by
 * ShipSelect through Instance. The new game, win, loss and XP start and stop hooks are empty, so
 * calling them plays nothing.
 */
using EvbeDex;
using UnityEngine;
using DarkTonic.MasterAudio;

namespace shipselect {
    public class ShipSelectSounds : SingleInstanceBehavior<ShipSelectSounds> {
	public void OnSpawnAllShips() {
		// Both cannon sounds start together when the lined-up ships appear.
		MasterAudio.PlaySound3DAtTransformAndForget("FireCannon", transform);
		MasterAudio.PlaySound3DAtTransformAndForget("VolleyCannon", transform);
	}
        public void OnUnlockShip() {
            MasterAudio.PlaySound3DAtTransformAndForget("UnlockShip", transform);
        }
        public void OnPlay() {
            MasterAudio.PlaySound3DAtTransformAndForget("click_button", transform);
        }
		public void OnNewGame() {
		}
		public void OnPlayerWon() {
		}
		public void OnPlayerLost() {
		}
        public void OnGetXPStart() {
		}
        public void OnGetXPStop() {
		}
    }
}
