using System.Collections.Generic;

namespace EvbeDex
{
	public static class Collections
	{
		/// <summary>
		/// Fisher-Yates shuffle in place, drawing from the engine's random generator.
		/// </summary>
		public static void Shuffle<T> (IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--) {
				int j = UnityEngine.Random.Range (0, i + 1);
				T swap = list [i];
				list [i] = list [j];
				list [j] = swap;
			}
		}
	}
}
