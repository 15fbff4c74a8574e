using UnityEngine;

namespace SwordFightingTest
{
	public class SwordEnemyCollider : MonoBehaviour
	{
		/// <summary>
		/// Tags what a sword contact struck. Barrel is assigned by the barrels themselves.
		/// </summary>
		public enum Type
		{
			Body,
			Sword,
			Disabled,
			Bottle,
            Barrel
		}

		public Type type;
	}
}
