/*
 * Shows the icon that matches a cargo type and hides the others. SetCargoType can arrive before or
 * after Awake; UpdateIcons acts only once both have happened, so whichever call comes second
 * applies the icons.
 */
using UnityEngine;

namespace shipview
{
	public class VisualCargoDisplay : MonoBehaviour
	{
		GameObject iconAmmo;
		GameObject iconFood;
		GameObject iconGold;

		Inventory.CargoType type;
		bool gameObjectsInitiated;
		bool cargoTypeIsSet;

		void Awake()
		{
			iconAmmo = EvbeDex.Find.ChildByName(this, "CargoCannonIcon");
			iconFood = EvbeDex.Find.ChildByName(this, "CargoFoodIcon");
			iconGold = EvbeDex.Find.ChildByName(this, "CargoGoldIcon");
			gameObjectsInitiated = true;
			UpdateIcons();
		}

		public void SetCargoType(Inventory.CargoType cargoType)
		{
			type = cargoType;
			cargoTypeIsSet = true;
			UpdateIcons();
		}

		void UpdateIcons()
		{
			if (cargoTypeIsSet && gameObjectsInitiated)
			{
				iconAmmo.SetActive(type == Inventory.CargoType.Ammo);
				iconFood.SetActive(type == Inventory.CargoType.Food);
				iconGold.SetActive(type == Inventory.CargoType.Gold);
			}
		}
	}
}
