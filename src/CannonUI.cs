/*
 * Switches a UI cannon icon between an active sprite with a number label and an inactive sprite,
 * and enlarges it while hovered if clickable. Each public method first calls Init if it hasn't run
 * yet, so they can be called in any order.
 */
using EvbeDex;
using UnityEngine;
using UnityEngine.UI;

public class CannonUI : MonoBehaviour
{

	public Inventory.CannonType cannonPermutation;
	public Sprite inactive;

	[HideInInspector]public Sprite active;
	[HideInInspector]public bool clickable = true;


	private Image image;
	private Text text;
	private GameObject textHolder;

	private Vector3 hoverSize;
	private Vector3 normalSize;

	public void ShowActiveIcon(int amount, bool shouldBeClickable)
	{
		if(image == null)
		{
			Init();
		}
		image.sprite = active;
		clickable = shouldBeClickable;
		textHolder.SetActive(true);
		text.text = amount + "";
	}

	public void ShowInactiveIcon()
	{
		if(image == null)
		{
			Init();
		}
		image.sprite = inactive;
		clickable = false;
		textHolder.SetActive(false);
	}

	private void Init()
	{
		image = gameObject.ComponentOnGameObject<Image>();
		// The sprite set on the Image in the scene becomes the active sprite.
		active = image.sprite;
		text = gameObject.ComponentInChildren<Text>();
		textHolder = text.transform.parent.gameObject;
		normalSize = transform.localScale;
		// Hover doubles the starting scale, so a local scale of 1 becomes 2.
		hoverSize = normalSize * 2;
	}

	public void OnStartHover()
	{
		if(image == null)
		{
			Init();
		}
		// Non-clickable icons never grow, but OnStopHover still restores the normal scale.
		if(!clickable)
		{
			return;
		}
		transform.localScale = hoverSize;
	}

	public void OnStopHover()
	{
		if(image == null)
		{
			Init();
		}
		transform.localScale = normalSize;
	}

}
