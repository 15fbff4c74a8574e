/*
 * Loads the ship view battle mode after five touch releases on the Daydream controller, each
 * within one second of the one before. A longer gap starts the count again from one.
 */
using TButt;

using UnityEngine;

public class FiveTouchToGoToShipView : MonoBehaviour
{
	private float lastTouchTime = 0.0f;
	private int touchCount = 0;
	private TBDaydreamController daydreamController;
	private float minTouchTime = 1.0f;
	
	private void Start()
	{
		daydreamController = TBDaydreamController.instance;
		daydreamController.OnTouchUp += OnTouch;
	}

	private void OnDestroy()
	{
		daydreamController.OnTouchUp -= OnTouch;
	}

	private void OnTouch()
	{
		if (Time.unscaledTime > lastTouchTime + minTouchTime)
		{
			touchCount = 0;
		}
		lastTouchTime = Time.unscaledTime;

		touchCount += 1;
		if (touchCount == 5)
		{
			touchCount = 0;
			TetraScenes.LoadShipViewBattleMode();
		}
	}
}
