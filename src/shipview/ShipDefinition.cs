using UnityEngine;


namespace shipview
{
	/// <summary>
	/// Describes a player's ship: its hull and its ship id.
	/// </summary>

	[RequireComponent(typeof(ShipLayout))]
	public class ShipDefinition : MonoBehaviour
	{
		public enum ShipHull
		{
			ShipBigBertha,
			ShipLittleHauler,
			ShipLoneWolf,
			ShipSeaLion,
			ShipWreck,
            ShipGhostship,
            ShipBlackNelly,
            ShipDragon,
            ShipDreadknot,
		}

		/// <summary>
		/// The hull and the id of the ship.
		/// </summary>
		public ShipHull hull;
		public TetraPlayerShipId shipId;


		/// <summary>
		/// The returned scene name is the enum member's name, so renaming a hull member changes
		/// which scene is looked up.
		/// </summary>
		public string GetSceneName()
		{
			return hull.ToString();
		}
	}
}
