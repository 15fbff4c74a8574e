namespace EvbeDex
{
	public static class BestMatch
	{
		/// <summary>
		/// Takes the candidate when its score beats the best so far. Ties keep the earlier best.
		/// </summary>
		public static void UpdateIfGreater<T> (ref T best, ref float bestScore, T candidate, float score)
		{
			if (score > bestScore) {
				best = candidate;
				bestScore = score;
			}
		}
	}
}
