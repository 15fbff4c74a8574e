/*
 * Shows a back button only in ship management mode, fading it in after a one-second delay. On
 * click, if the game logic allows leaving, it stores the ship's broken rooms in the session and
 * loads the captain's cabin. It subscribes to mode changes in Awake and unsubscribes in OnDestroy.
 */
using EvbeDex;
using UnityEngine;
using UnityEngine.UI;

namespace shipview
{
	public class CaptainsCabinButton : MonoBehaviour
	{
		private CanvasGroup canvasGroup;

		private void Awake() {
			canvasGroup = gameObject.ComponentOnGameObject<CanvasGroup>();
			gameObject.ComponentOnChild<Button>("BackButton").onClick.AddListener(OnButtonClicked);
			CheckVisibility();
			ShipViewMode.OnShipViewModeChanged += OnShipViewModeChanged;
		}

		private void OnDestroy () {
			ShipViewMode.OnShipViewModeChanged -= OnShipViewModeChanged;
		}

		private void OnShipViewModeChanged (ShipViewMode.Mode mode) {
			CheckVisibility();
		}

		private void CheckVisibility () {
			var isInManagementMode = ShipViewMode.IsInManagement();
			var isActive = gameObject.activeSelf;
			// Hiding cancels any fade still running.
			if (!isInManagementMode && isActive) {
				LeanTween.cancel(gameObject);
				gameObject.SetActive(false);
			}
			else if (isInManagementMode && !isActive) {
				gameObject.SetActive(true);
				canvasGroup.alpha = 0;
				LeanTween.alphaCanvas(canvasGroup, 1, 0.5f).setDelay(1);
			}
		}

		private void OnButtonClicked () {
			if (ShipViewMode.IsInManagement() && SingletonBehavior<ShipViewGameLogic>.Instance.CanLeave()) {
				GameData.session.SetBrokenRooms(SingleInstanceBehavior<Ship>.Instance.GetBrokenRooms());
				TetraScenes.LoadCaptainsCabin();
			};
		}
	}
}
