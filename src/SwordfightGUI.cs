/*
 * Centres the start and end popups on their parent and hides both when the component wakes.
 */
using UnityEngine;

public class SwordfightGUI : MonoBehaviour
{
	public GuiPopup startScreen, endScreen;
	
	void Awake()
	{
		startScreen.transform.localPosition = Vector3.zero;
		endScreen.transform.localPosition = Vector3.zero;

		this.endScreen.Hide();
		this.startScreen.Hide();
	}
}
