/*
 * Shows the ship's health, gold, food, ammo, crew count and spell charge on a tooltip that
 * ControllerTooltipHolder keeps. Start registers the tooltip with the holder and hooks UpdateText
 * to the session's inventory-changed event. OnDestroy removes that hook again. Update copies the
 * holder's shared alpha onto the canvas group each frame it changes, and the H key flips the panel
 * to the other side of the controller.
 */
using EvbeDex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ControllerInventoryTooltip : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
		this.tooltipHolder = SingleInstanceBehavior<ControllerTooltipHolder>.Instance;
		this.canvasGroup = Find.ComponentOnGameObject<CanvasGroup>(this);

		tooltipHolder.AddTooltip(this.transform);

		// The tooltip is set back to the holder's origin and then tilted 90 degrees about its
		// local X axis.
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));

		GameData.session.onInventoryChanged += this.UpdateText;
		// This call fills the fields right away, because the event only reports later changes;
		// without it the fields keep their prefab text until the first inventory change.
		this.UpdateText();
	}

	void OnDestroy()
	{
		// Unsubscribing stops the static session from calling UpdateText on a destroyed component.
		GameData.session.onInventoryChanged -= this.UpdateText;
	}

	private void UpdateText()
	{
		GameDataSession session = GameData.session;

		this.textfieldHealth.text = session.ShipHealthAmountVisualized.ToString();
		// The cast turns each CargoType member into an InventoryType by its numeric value.
		this.textfieldGold.text = session.GetInventoryAmount((Inventory.InventoryType)Inventory.CargoType.Gold).ToString();
		this.textfieldFood.text = session.GetInventoryAmount((Inventory.InventoryType)Inventory.CargoType.Food).ToString();
		this.textfieldAmmo.text = session.GetInventoryAmount((Inventory.InventoryType)Inventory.CargoType.Ammo).ToString();
		// Crew is shown as the number of crew member entries, not as an inventory amount.
		this.textfieldCrew.text = session.CrewMemberData.Count.ToString();
		this.textfieldSpellCharge.text = session.GetInventoryAmount((Inventory.InventoryType)Inventory.CargoType.SpellCharge).ToString();
	}

	// Update is called once per frame
	void Update()
	{
		float alpha = this.tooltipHolder.TooltipAlpha;
		// The canvas group is only written when the holder's alpha differs from the cached value,
		// which starts at 1.
		if (alpha != this.alpha)
		{
			this.alpha = alpha;
			this.canvasGroup.alpha = this.alpha;
		}

		if (Input.GetKeyUp(KeyCode.H))
		{
			this.showToLeftOfController = !this.showToLeftOfController;
			AdjustHandedness();
		}
	}

	private void AdjustHandedness()
	{
		RectTransform panelTransform = Find.ComponentOnChild<RectTransform>(this, "Panel");
		// A pivot x of 1 puts the panel's right edge at its position, so it extends leftward from
		// x -10. A pivot of 0 makes it extend rightward from x 10.
		panelTransform.pivot = new Vector2(this.showToLeftOfController ? 1 : 0, 0);
		panelTransform.localPosition = new Vector2(this.showToLeftOfController ? -10 : 10, 1);
	}

	private float alpha = 1f;
	private bool showToLeftOfController = true; // If not, show on right side.
	private CanvasGroup canvasGroup;
	private ControllerTooltipHolder tooltipHolder;

	public TextMeshProUGUI textfieldHealth;
	public TextMeshProUGUI textfieldGold;
	public TextMeshProUGUI textfieldFood;
	public TextMeshProUGUI textfieldAmmo;
	public TextMeshProUGUI textfieldCrew;
	public TextMeshProUGUI textfieldSpellCharge;
}
