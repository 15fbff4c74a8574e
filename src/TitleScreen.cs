/*
 * Runs the title screen: it resets the playthrough data and fades the fader canvas group out. It
 * then blinks the click-to-start text, first after three seconds and then every second. It loads
 * the captain's cabin scene when the Daydream click button or left Control is released.
 */
using UnityEngine;
using TButt;
using EvbeDex;

public class TitleScreen : MonoBehaviour 
{
	private UnityEngine.UI.Text clickToStartText;
	private CanvasGroup imageFade;

	private float blinkTextCountdown = 3.0f, blinkInterval = 1f;
	public bool TBDaydream { get; private set; }

	private void Start()
	{
		GameData.ResetPlaythrough(PlaythroughResetState.Reset);

		this.clickToStartText = Find.ComponentOnChild<UnityEngine.UI.Text>(this, "/Holder/Canvas/ClickToStartText");
		this.imageFade = Find.ComponentOnChild<CanvasGroup>(this, "/Holder/Canvas/Fader");
		this.clickToStartText.gameObject.SetActive(false);

		// Alpha reaches 0 over 2 seconds, after a 0.5-second delay.
		LeanTween.alphaCanvas(this.imageFade, 0, 2).setDelay(0.5f);
	}

	private void Update()
	{
		blinkTextCountdown -= Time.deltaTime;
		if (this.blinkTextCountdown <= 0)
		{
			this.blinkTextCountdown = this.blinkInterval;
			this.clickToStartText.gameObject.SetActive(!this.clickToStartText.gameObject.activeSelf);
		}
		
		if (TBDaydreamController.GetButtonUp(TBAVRInputType.ClickButton) || Input.GetKeyUp(KeyCode.LeftControl))
		{
			TetraScenes.LoadCaptainsCabin();
		}
	}

	private void OnDestroy()
	{
		// cancelAll stops every LeanTween tween, not only the fade started here.
		LeanTween.cancelAll();
	}
}
