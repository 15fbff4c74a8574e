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
            Barrel,
			Waveform,
			// The enemies' body parts, which they switch between this and Disabled.
			Normal = Body
		}

		public Type type;
	}
}
