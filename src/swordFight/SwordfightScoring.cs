/*
 * Turns hit and explosion events into points, tracks lives and the three level thresholds, and
 * passes the results to the scoreboard and sound manager. Start must run before any scoring, since
 * AddScore reads levelTresholds and scoreBoard. Collisions are sorted first by what did the
 * hitting, then by what was hit. Each award is logged and added through AddScore. AddScore redraws
 * the bar as a fraction of maxScore and may advance the level.
 */
using System;
using EvbeDex;
using UnityEngine;

namespace swordFight
{
	public class SwordFightScoring : SingleInstanceBehavior<SwordFightScoring>
	{
		public float pointsHitRunner = 1f;
		public float pointsHitThrower = 1f;
		
		public float pointsHitBarrelWithBottle = 1f;
		public float pointsHitBottleWithBottle = 1f;
		public float pointsHitRunnerWithBottle = 1f;
		public float pointsHitThrowerWithBottle = 1f;
		
		public float pointsHitRunnerWithRagdoll = 1f;
		public float pointsHitThrowerWithRagdoll = 3f;
		
		public float pointsHitBottle = 1f;
		public float pointsStackedBarrels = 2f;
		
		public float pointsExplosionHitRunner = 10f;
		public float pointsExplosionHitThrower = 10f;
		public float pointsStackedExplosionHitRunner = 50f;
		public float pointsStackedExplosionHitThrower = 20f;
		
		public float pointsLevel1 = 10f;
		public float pointsLevel2 = 20f;
		public float pointsLevel3 = 30f;
		public float maxScore = 35f;
		
		/// <summary>
		/// Indexed by the current level, so levelTresholds[level] is the next score to beat.
		/// </summary>
		private float[] levelTresholds;
		
		private float score = 0;
		private int level = 0;
		
		private SwordFightScoreBoard scoreBoard;
		
		private int lives;
		private const int maxLives = 5;
		private const int maxLevels = 3;


		void Start ()
		{
			lives = maxLives;
			score = 0;
			level = 0;
			
			scoreBoard = Find.ComponentOnChild<SwordFightScoreBoard>(this, "/UIBoards");
			// Thresholds go to the board as fractions of maxScore, for example 20/35, about 0.57,
			// for level 2.
			scoreBoard.SetLevelPercents(pointsLevel1 / maxScore, pointsLevel2 / maxScore, pointsLevel3 / maxScore);
			
			levelTresholds = new float[] {pointsLevel1, pointsLevel2, pointsLevel3};
		}


		/// <summary>
		/// Only sword, bottle and ragdoll attackers score; any other attacker type adds nothing.
		/// </summary>
		public void CalcScoreFromCollision(HittableObject hitObject, HittableObject wasHitBy)
		{
			switch (wasHitBy.type)
			{
				case HittableObject.HittableType.Sword:
					OnSwordHit(hitObject.type);
					break;
				case HittableObject.HittableType.Bottle:
					OnBottleHit(hitObject);
					break;
				case HittableObject.HittableType.Ragdoll:
					OnRagdollHit(hitObject);
					break;
			}
		}

		/// <summary>
		/// A flat award that does not depend on what the blast hit.
		/// </summary>
		public void GetScoreFromStackedExplosion()
		{
			DebugScore("stacked barrel", pointsStackedBarrels);
			AddScore(pointsStackedBarrels);
		}
		
		/// <summary>
		/// Only objects labelled runner or thrower score; the stacked flag picks the larger award,
		/// for example 50 instead of 10 for a runner.
		/// </summary>
		public void CalcScoreFromExplosion(HittableObject hitByExplosion, bool wasStackedExplosion)
		{
			if (hitByExplosion.Label == HittableObject.labelRunner)
			{
				float score = wasStackedExplosion ? pointsStackedExplosionHitRunner : pointsExplosionHitRunner;
				DebugScore("explosion hit runner, stacked: " + wasStackedExplosion, score);
				AddScore(score);
			}
			else if (hitByExplosion.Label == HittableObject.labelThrower)
			{
				float score = wasStackedExplosion ? pointsStackedExplosionHitThrower : pointsExplosionHitThrower;
				DebugScore("explosion hit thrower, stacked: " + wasStackedExplosion, score);
				AddScore(score);
			}
		}
		
		public int GetLevel()
		{
			return level;
		}
		
		private void OnSwordHit(HittableObject.HittableType hitType)
		{
			// Any Body, runner or thrower alike, earns pointsHitRunner here.
			if (hitType == HittableObject.HittableType.Body)
			{
				DebugScore("Sword hit runner", pointsHitRunner);
				AddScore(pointsHitRunner);
			}
			else if (hitType == HittableObject.HittableType.Bottle)
			{
				DebugScore("Sword hit bottle", pointsHitBottle);
				AddScore(pointsHitBottle);
			}
		}

		private void OnBottleHit(HittableObject hitObject)
		{
			HittableObject.HittableType hitType = hitObject.type;
			if (hitType == HittableObject.HittableType.Barrel)
			{
				DebugScore("bottle hit barrel", pointsHitBarrelWithBottle);
				AddScore(pointsHitBarrelWithBottle);
			}
			else if (hitType == HittableObject.HittableType.Bottle)
			{
				DebugScore("bottle hit bottle", pointsHitBottleWithBottle);
				AddScore(pointsHitBottleWithBottle);
			}
			else if (hitType == HittableObject.HittableType.Body)
			{
				// Any Body not labelled runner is scored as a thrower.
				if (hitObject.Label == HittableObject.labelRunner)
				{
					DebugScore("bottle hit runner", pointsHitRunnerWithBottle);
					AddScore(pointsHitRunnerWithBottle);

				}
				else
				{
					DebugScore("bottle hit thrower", pointsHitThrowerWithBottle);
					AddScore(pointsHitThrowerWithBottle);
				}
			}
		}

		private void OnRagdollHit(HittableObject hit)
		{
			if (hit.type == HittableObject.HittableType.Body && hit.Label == HittableObject.labelRunner)
			{
				DebugScore("ragdoll hit runner", pointsHitRunnerWithRagdoll);
				AddScore(pointsHitRunnerWithRagdoll);
			}
			else if (hit.type == HittableObject.HittableType.Body && hit.Label == HittableObject.labelThrower)
			{
				DebugScore("ragdoll hit thrower", pointsHitThrowerWithRagdoll);
				AddScore(pointsHitThrowerWithRagdoll);
			}
		}


		
		public void LoseLife()
		{
			// Decrements on every call; once below zero the sound and board are skipped, and the
			// count keeps falling.
			lives--;
			if (lives < 0 )
			{
				return;
			}	
			
			EvbeDex.SingleInstanceBehavior<SwordFightSoundManager>.Instance.onLifeLost();
			
			scoreBoard.UpdateNumLives(lives);
		}
		
		public bool IsOutOfLife()
		{
			// True only while lives is exactly 0.
			return lives == 0;
		}
		
		private void AddScore(float s)
		{
			score += s;
			
			// The bar is capped at full: a score of 40 with maxScore 35 gives 1.
			scoreBoard.SetScorePercent(Mathf.Min((score / maxScore), 1.0f));

			// All three levels are reached, so there are no more thresholds to test.
			if (level >= maxLevels)
			{
				return;		
			}
				
			
			// Strictly greater, so exactly 10 does not reach level 1. At most one level is gained
			// per call: going from 5 to 25 at once reaches level 1 only, and level 2 follows on
			// the next award.
			if (score > levelTresholds[level])
			{
				Action[] levelAction = new Action[]
				{
					SingleInstanceBehavior<SwordFightSoundManager>.Instance.OnLevelReached1,
					SingleInstanceBehavior<SwordFightSoundManager>.Instance.OnLevelReached2,
					SingleInstanceBehavior<SwordFightSoundManager>.Instance.OnLevelReached3
				};

				// Indexed before the increment, so index 0 plays the hook for the first level
				// reached.
				levelAction[level]();	
				
				level++;
				
				// Passes the new count, which lights that many glows.
				scoreBoard.OnLevelReached(level);
			}	
				
		}
		
		private void DebugScore(string text, float score)
		{
			// Called before AddScore, so the logged total is the one the score is about to reach.
			Debug.Log("ADD SCORE: " + text + ", score: " + score + ", new totalScore: " + (this.score + (float) score));
		}
	}
}
