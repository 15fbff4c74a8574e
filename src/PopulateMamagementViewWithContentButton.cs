/*
 * Wires a GuiButton to a GuiManagementView. On click it either hides the view, or fills it with a
 * random set of cannon and voodoo items and shows it. For the randomize action, releasing the R
 * key does the same. The item picked in the view is only logged.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopulateMamagementViewWithContentButton : MonoBehaviour 
{
	public GuiManagementView guiManagementView;
	public ButtonAction action;

	public enum ButtonAction
	{
		RandomizeContent, Hide
	}

	void Awake () 
	{
		// The click handler is attached to the GuiButton found for this component during Awake, so
		// it is in place before any click.
		GuiButton guiBtn = EvbeDex.Find.ComponentOnGameObject<GuiButton>(this);
		guiBtn.OnButtonClicked += this.OnButtonClicked;
	}

	private void OnButtonClicked()
	{
		if (this.action == ButtonAction.RandomizeContent)
		{
			this.RandomizeContent();
		}

		if (this.action == ButtonAction.Hide)
		{
			guiManagementView.Hide();
		}
	}

	private void Update () 
	{
		// Only a randomize button reacts to the R key, so a scene with several randomize buttons
		// refills the view once for each of them.
		if (this.action == ButtonAction.RandomizeContent)
		if (Input.GetKeyUp(KeyCode.R))
		{			
			this.RandomizeContent();
		}
	}

	private void RandomizeContent()
	{
		// The view is passed its current local position, so showing it does not move it.
		Vector3 origin = guiManagementView.transform.localPosition;
		
		Dictionary<Inventory.InventoryType, int> items = null;
		Inventory.InventoryType selected = new Inventory.InventoryType();

		Inventory.InventoryType[] availableItems = new Inventory.InventoryType[]
		{
			Inventory.CannonType.E_Bait_E,
			Inventory.CannonType.E_MachineGun_E,
			Inventory.CannonType.E_Mega_E,
			Inventory.CannonType.E_Mortar_E,
			Inventory.CannonType.E_Shotgun_E,
			Inventory.CannonType.Fire_E_Fire,
			Inventory.CannonType.HeavyDuty_E_HeavyDuty,
			Inventory.CannonType.Regular_E_Regular,
			Inventory.CannonType.Regular_Regular_Regular,
			Inventory.CannonType.SailSlasher_E_SailSlasher,
			Inventory.VoodooType.CrewDamageMultiplier,
			Inventory.VoodooType.CrewHealthRegenerate,
			Inventory.VoodooType.CrewMovementSpeed,
			Inventory.VoodooType.CursedCompass,
			Inventory.VoodooType.FortunesFriend,
			Inventory.VoodooType.GasCloud,
			Inventory.VoodooType.IncapacitateEnemyShip,
			Inventory.VoodooType.IncapacitateIntruders,
			Inventory.VoodooType.MonsterMash,
			Inventory.VoodooType.PlayerShipShield,
			Inventory.VoodooType.PullEnemyClose,
			Inventory.VoodooType.RainSaver,
			Inventory.VoodooType.SpawnSeaMonster,
			Inventory.VoodooType.SummonCrewMember
		};

		// The integer Random.Range excludes its upper bound, so 0 to 29 picks are made, and with 0
		// picks the dictionary stays empty. Picks may repeat and their counts add up: picking
		// Fire_E_Fire twice gives it a count of 2.
		int numItems = Random.Range(0, 30);
		items = new Dictionary<Inventory.InventoryType, int>(20);
		for (int i = 0; i < numItems; i++)
		{
			Inventory.InventoryType item = availableItems[Random.Range(0, availableItems.Length)];
			if (!items.ContainsKey(item))
			{
				items[item] = 0;
			}
			
			items[item] += 1;
		}

		// About 70% of the time an item is preselected, possibly one with no count in items.
		// Otherwise selected stays the default InventoryType value.
		if (Random.value > 0.3f)
		{
			selected = availableItems[Random.Range(0, availableItems.Length)];
		}

		this.guiManagementView.Show(items, origin, this.OnSelectionCallback, selected);
	}

	private void OnSelectionCallback(Inventory.InventoryType selected)
	{
		Debug.Log("ON SELECTION CALLBACK: " + selected);
	}
}
