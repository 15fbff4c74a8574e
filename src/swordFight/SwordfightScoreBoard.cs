/*
 * Drives the score UI: Awake finds the score bar, five health crossmarks and three reward markers
 * with their glows. Public setters then scale the bar, place the markers, light the glows and show
 * lost lives. Awake must run before any setter, since the setters use the arrays it fills.
 */
using UnityEngine;

namespace swordFight
{
	public class SwordFightScoreBoard : MonoBehaviour
	{

		private GameObject scoreBar;
		private GameObject[] healthCrossedOut;
		private GameObject[] levelIndicators;
		private GameObject[] levelReachedGlow;
		
		private const int numLives = 5;
		private const int numLevels = 3;

		void Awake()
		{
			scoreBar = scoreBar = EvbeDex.Find.ChildByName(this, "Score/ScoreBar/UISwordfightingScoreBar_Scaler");
			healthCrossedOut = new GameObject[numLives];
			for (int i = 0; i < numLives; i++)
			{
				// Children are looked up as UIHealthBoard0 to UIHealthBoard4.
				healthCrossedOut[i] = EvbeDex.Find.ChildByName(this, "UIHealthBoard" + i + "/UICrossmark");
			}

			levelIndicators = new GameObject[numLevels];
			levelReachedGlow = new GameObject[numLevels];
			for (int i = 0; i < numLevels; i++)
			{
				// Markers are numbered from 1, giving Reward01 to Reward03.
				levelIndicators[i] = EvbeDex.Find.ChildByName(this, "Score/Reward0" + (i + 1));
				levelReachedGlow[i] = EvbeDex.Find.ChildByName(this, levelIndicators[i], "Glow");
				levelReachedGlow[i].SetActive(false);
			}

			// Starts with an empty bar and all five lives shown.
			SetScorePercent(0f);
			UpdateNumLives(numLives);
		}

		/// <summary>
		/// Maps each fraction to a local x between -4.5 and 1, as x = l*5.5 - 4.5. A threshold of
		/// 10 out of 35 gives about 0.286, which places the marker near -2.93.
		/// </summary>
		public void SetLevelPercents(float l1, float l2, float l3)
		{
			float min = -4.5f;
			float max = 1f;
			float d = max - min;

			float[] l = new [] {l1, l2, l3};

			for (int i = 0; i < numLevels; i++)
			{
				Vector3 pos = levelIndicators[i].transform.localPosition;
				levelIndicators[i].transform.localPosition = new Vector3(l[i]*d+min, pos.y, pos.z);
			}
		}

		public void SetScorePercent(float p)
		{
			// Only x is scaled, so p of 1 is the full bar; a value above 1 would overshoot.
			scoreBar.transform.localScale = new Vector3(p, 1f, 1f);
		}

		public void OnLevelReached(int level)
		{
			for (int i = 0; i < numLevels; i++)
			{
				// Glow i lights when i+1 <= level, so level 2 lights the first two and level 0
				// none.
				levelReachedGlow[i].SetActive((i+1) <= level);
			}
			
		}

		public void UpdateNumLives(int numLivesLeft)
		{
			for (int i = 0; i < healthCrossedOut.Length; i++)
			{
				// Crossmark i shows when i >= lives left, so 3 lives left crosses out indices 3
				// and 4.
				healthCrossedOut[i].SetActive(i >= numLivesLeft);
			}
		}
	}
}
