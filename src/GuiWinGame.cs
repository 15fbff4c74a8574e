/*
 * Shows a win screen by calling the sibling GuiController's Show before activating the object;
 * Hide deactivates first, then calls the controller's Hide.
 */
using UnityEngine;
using EvbeDex;

public class GuiWinGame : MonoBehaviour
{
	public LocalizedText textAmountAmmo;
	public LocalizedText textAmountFood;
	public LocalizedText textAmountGold;

	public void Show()
	{
		GetComponent<TetraUi.GuiController>().Show();
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		GetComponent<TetraUi.GuiController>().Hide();
	}
}
