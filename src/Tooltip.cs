/*
 * Shows a world-space text label that fades in and out through a CanvasGroup alpha tween. The
 * label is placed at a given point, and it can be projected along the camera ray onto a fixed z
 * plane so it keeps its on-screen position at a constant depth. Fades are guarded after
 * destruction.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour
{
	private CanvasGroup canvasGroup;
	private RectTransform backgroundTransform;
	private TextMeshProUGUI textfield;
	private Transform eye;

	private bool forceZ;
	private float zPlane;
	private float xOffset;
	private float yOffset = 0.005f;

	private bool isDisplaying;

	public bool IsDisplaying
	{
		get { return isDisplaying; }
	}

	private bool isDestroyed;
	void Awake()
	{
		canvasGroup = EvbeDex.Find.ComponentOnGameObject<CanvasGroup>(this);
		backgroundTransform = EvbeDex.Find.ComponentOnChild<RectTransform>(this, "Image");
		textfield = EvbeDex.Find.ComponentOnChild<TextMeshProUGUI>(this, "Image/Text");
		eye = Camera.main.transform;
		// The label is shifted left by half the background width, scaled by the tooltip's local x
		// scale, and down by yOffset.
		xOffset = backgroundTransform.rect.width * transform.localScale.x * 0.5f;
	}

	public void ForceZPlane(float zPlane)
	{
		forceZ = true;
		this.zPlane = zPlane;
	}

	public void SetPos(Vector3 pos)
	{
		Vector3 offset = new Vector3(xOffset, yOffset, 0);
		Vector3 projectedPos = pos;
		if (forceZ) {
			// Scales the camera-to-point vector so its z reaches zPlane. For example, with the eye
			// at z 0, a point at z 2 and a plane at 0.58, s is 0.29, which keeps the label on the
			// same sight line but nearer the camera.
			Vector3 p = pos - eye.position;
			float pz = p.z;
			float tz = zPlane - eye.position.z;
			float s = tz / pz;
			projectedPos = eye.position + p * s;
			transform.position = projectedPos - offset; // NOTE: text needs to be so far down
		} else {
			transform.position = projectedPos - offset; // NOTE: text needs to be so far down
		}
	}

	public void SetText(string text)
	{
		textfield.text = text;
	}

	public void SetLocalizedTextKey(string stringId)
	{
		textfield.text = EvbeDex.Singleton<EvbeDex.Locale>.Instance.GetString(stringId);
	}
	public void Show(float delay = 0)
	{
		if (isDestroyed) { 
			return;
		}
		isDisplaying = true;
		gameObject.SetActive(true);
		// The fade restarts from fully transparent on every call.
		canvasGroup.alpha = 0;
		// Cancels any running tween on this object, such as a Hide fade whose completion would
		// otherwise deactivate the label after it is shown again.
		LeanTween.cancel(gameObject);
		LeanTween.alphaCanvas(canvasGroup, 1.0f, 0.2f).setDelay(delay);

	}

	public void Hide()
	{
		if (isDestroyed) {
			return;
		}
		// IsDisplaying stays true until the 0.2-second fade ends. Pool users that check it
		// therefore will not reuse a tooltip that is still fading out.
		LeanTween.alphaCanvas(canvasGroup, 0, 0.2f).setOnComplete(() => {
			gameObject.SetActive(false);
			isDisplaying = false;
		});
	}

	public void HideWithoutTransition()
	{
		LeanTween.cancel(gameObject);
		gameObject.SetActive(false);
		isDisplaying = false;
	}

	private void OnDestroy()
	{
		LeanTween.cancel(gameObject);
		isDestroyed = true;
	}
}
