/*
 * Switches a room between its four visual variants.
 */
using UnityEngine;

namespace shipview
{
	public class VisualRoom : MonoBehaviour
	{

		public enum RoomVariationTypes
		{
			Normal = 0,
			Destroyed = 1,
			Deck = 2,
			DeckDestroyed = 3
		}

		public GameObject variationNormal;
		public GameObject variationDestroyed;
		public GameObject variationOnDeck;
		public GameObject variationOnDeckDestroyed;

		public RepairMeter repairMeter;

		public VisualFire fire;

		public void ShowRoomVariation(RoomVariationTypes type)
		{
			GameObject[] objects = {
				variationNormal,
				variationDestroyed,
				variationOnDeck,
				variationOnDeckDestroyed
			};

			for (int i = 0; i < objects.Length; i++)
			{
				// The enum values are used as indexes into the array above, so the array order
				// must match the enum. Null slots are skipped.
				bool isActive = type == (RoomVariationTypes)i;
				if (objects[i] != null)
				{
					objects[i].SetActive(isActive);
				}
			}
		}
	}
}
