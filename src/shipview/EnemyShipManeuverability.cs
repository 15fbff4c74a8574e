/*
 * Moves and turns the enemy ship relative to the player ship in the ship view. Once the scene is
 * ready, each Update eases the enemy's local rotation and lateral lane position from a captured
 * start pose toward a target, using curves sampled over one maneuverability interval. When an
 * interval ends, CalcEnemyShipLocation picks a new target. It makes one random draw against the
 * enemy's maneuverability, reduced by any inflicted impairment, to decide whether the enemy turns
 * to present its stern to the player. A second draw against the player's maneuverability decides
 * whether the enemy returns to the middle lane or moves to a side lane. Pausing stops the lateral
 * and forward/back movement and forces the middle lane on later rolls.
 */
using UnityEngine;

namespace shipview
{
	public class EnemyShipManeuverability : EvbeDex.SingleInstanceBehavior<EnemyShipManeuverability>
	{
		/// <summary>
		/// Scales the enemy's effective maneuverability before the stern-to-player roll.
		/// </summary>
		private float enemyManeuverabilityMultiplier = 0.9f;
		private Transform playerShip;
		private Transform enemyShipVisual;
		private Transform enemyShipBobbingHolder;
		/// <summary>
		/// Accumulated reduction of enemy maneuverability, capped at 1 by
		/// InflictImpairmentOnManeuvering.
		/// </summary>
		private float inflictedImpairment = 0;

		private ShipViewSettings settings;
		/// <summary>
		/// Reciprocal of the interval, so t * invManeuverabilityInterval runs from 0 to 1 for the
		/// animation curves.
		/// </summary>
		private float invManeuverabilityInterval;
		private float t;
		/// <summary>
		/// Takes the values -1, 0 or 1 and multiplies enemyShipTurnAngle. A value of 0 pairs with
		/// enemyHit, where the look rotation takes over.
		/// </summary>
		private int targetRotation;
		private Vector3 srcPos = Vector3.zero;
		private Quaternion srcRot = Quaternion.identity;
		/// <summary>
		/// Lane 0 maps to enemyShipLaneBehind, 1 to enemyShipLaneAligned and 2 to
		/// enemyShipLaneAhead in Update.
		/// </summary>
		private int targetLane;
		private bool playerHit;
		private bool enemyHit;
		private EnemyShip enemyShip;
		private float playerManeuverability;
		private float enemyManeuverability;
		private bool isPaused;

		public bool CalcPlayerCannonsInRange()
		{
			// The enemy is in the arc when the angle between the player's forward and the
			// direction to the enemy is under cannonArcAngle. For example, an arc of 30 degrees
			// needs a dot above about 0.866.
			float dot = Vector3.Dot(playerShip.forward, Vector3.Normalize(enemyShipVisual.position - playerShip.position));
			return dot > Mathf.Cos(Mathf.Deg2Rad * ShipViewSettings.Instance.cannonArcAngle);
		}
		
		public bool CalcEnemyCannonsInRange()
		{
			Vector3 intendedDir = Vector3.Normalize(playerShip.position - enemyShipVisual.position);
			// The enemy's arc is measured from its stern, matching the look rotation that Update
			// applies when enemyHit is set.
			Vector3 backward = -enemyShipVisual.forward;
			float dot = Vector3.Dot(backward, intendedDir);
			float angle = Mathf.Cos(Mathf.Deg2Rad * ShipViewSettings.Instance.cannonArcAngle);
			return dot > angle;
		}

		private void CalcEnemyShipLocation()
		{
			// The current pose becomes the start of the next interpolation, so each new target is
			// approached from wherever the ship is now.
			srcPos = enemyShipVisual.localPosition;
			srcRot = enemyShipVisual.localRotation;

			float distance = enemyShipVisual.localPosition.z;

			float ra = UnityEngine.Random.value;

			if(enemyShip.isSleeping)
				ra = 0;

			// For example, enemyManeuverability 0.6 and impairment 0.2 give (0.6 - 0.2) * 0.9 =
			// 0.36, a 36% chance. While sleeping, ra is 0, so the result is true whenever that
			// product is positive.
			enemyHit = ra < (enemyManeuverability - inflictedImpairment) * enemyManeuverabilityMultiplier;
			if (enemyHit)
			{
				targetRotation = 0;
			}
			else
			{
				// A miss turns a ship in a side lane one way or the other. In the middle lane, the
				// direction depends on whether the ship is past the midpoint of the distance
				// range.
				if (targetLane == 0)
				{
					targetRotation = 1;
				}
				else if (targetLane == 2)
				{
					targetRotation = -1;
				}
				else
				{
					float t = Mathf.InverseLerp(settings.enemyShipDistanceMin, settings.enemyShipDistanceMax, distance);
					if (t > 0.5f)
					{
						targetRotation = 1;
					}
					else
					{
						targetRotation = -1;
					}
				}
			}

			float rb = UnityEngine.Random.value;

			if( enemyShip.isSleeping || isPaused )
				rb = 0;

			// Sleeping or paused forces rb to 0, which sends the ship to the middle lane unless
			// playerManeuverability is negative.
			playerHit = rb <= playerManeuverability;
			if (playerHit)
			{
				targetLane = 1;
			}
			
			else
			{
				// Only a ship in the middle lane picks a new side lane on a miss. A ship already
				// in a side lane keeps it.
				if (targetLane == 1)
				{
					// Rescales rb over the miss range to 0..1. With playerManeuverability 0.6, rb
					// 0.7 gives 0.25 (lane 0) and rb 0.9 gives 0.75 (lane 2). A value of 1 or more
					// always hits, so this branch never divides by zero.
					float temp = (rb - playerManeuverability) / (1.0f - playerManeuverability);
					if (temp < 0.5f)
					{
						targetLane = 0;
					}
					else
					{
						targetLane = 2;
					}
				}
			}

			// Within the nearest 20% of the distance range, the turn is forced to -1. Beyond 80%,
			// it is forced to +1. Either way the side lanes are swapped. The near-end rule is
			// skipped while paused.
			if (!isPaused && targetRotation >= 0 && Mathf.InverseLerp(settings.enemyShipDistanceMin, settings.enemyShipDistanceMax, distance) < 0.2f)
			{
				targetRotation = -1;
				if (targetLane == 0)
				{
					targetLane = 2;
				}
				else if (targetLane == 2)
				{
					targetLane = 0;
				}
			}
			else if (targetRotation <= 0 && Mathf.InverseLerp(settings.enemyShipDistanceMin, settings.enemyShipDistanceMax, distance) > 0.8f)
			{
				targetRotation = 1;
				if (targetLane == 0)
				{
					targetLane = 2;
				}
				else if (targetLane == 2)
				{
					targetLane = 0;
				}
			}
		}


		private void Start()
		{
			// Setup waits until the scene is ready because it reads scene singletons.
			SceneBuilder.AddCallbackOnSceneReady(OnSceneReady);
		}

		private void OnSceneReady()
		{
			settings = ShipViewSettings.Instance;
			playerShip = ShipViewGameObjects.Instance.PlayerShip.transform;
			enemyShip = EnemyShip.Instance;
			enemyShipVisual = ShipViewGameObjects.Instance.EnemyShip.transform;
			// This child receives the rolling bob, so the bob does not disturb the yaw set on
			// enemyShipVisual.
			enemyShipBobbingHolder = EvbeDex.Find.ChildTransformByName(this, enemyShipVisual, "LoadedShipBobAnimationHolder");

			t = 0;
			invManeuverabilityInterval = 1.0f / ShipViewSettings.Instance.maneuverabilityInterval;
			targetLane = 1;

			// Starts from the middle lane and picks a first target at once.
			CalcEnemyShipLocation();
			playerManeuverability = settings.playerManeuverability;
			enemyManeuverability = settings.enemyManeuverability;
		}

		public void InflictImpairmentOnManeuvering(float decrease)
		{
			// There is only an upper bound; a negative decrease lowers the impairment.
			inflictedImpairment += decrease;
			if(inflictedImpairment > 1.0f) { inflictedImpairment = 1.0f; }
		}

		private void Update()
		{
			if( !SceneBuilder.SceneIsReady )
				return;

			Vector3 right = enemyShipVisual.right;
			Quaternion target = Quaternion.Euler(0, targetRotation * ShipViewSettings.Instance.enemyShipTurnAngle, 0);
			if (enemyHit)
			{
				Vector3 forward = playerShip.position - enemyShipVisual.position;
				forward.y = 0;
				// With enemyHit, targetRotation is 0, so the yaw part is identity. The look
				// rotation points away from the player, which turns the stern toward it.
				target *= Quaternion.LookRotation(enemyShipVisual.localPosition - playerShip.localPosition);
			}
			float evaluate = ShipViewSettings.Instance.rotationCurve.Evaluate(t * invManeuverabilityInterval);
			enemyShipVisual.localRotation = Quaternion.Lerp(srcRot, target, evaluate);
			Vector3 localEuler = enemyShipBobbingHolder.localRotation.eulerAngles;
			// Rolls between -2 and +2 degrees, with a period of pi seconds.
			localEuler.z = 2f * Mathf.Sin(2 * Time.time);
			enemyShipBobbingHolder.localRotation = Quaternion.Euler(localEuler);
			if (!isPaused)
			{
				// Auto correcting movement forward back so that it never goes further to the crown
				float distanceAjust = -Vector3.Dot(Vector3.right, enemyShipVisual.forward);
				// Pushes along local z at up to 6 units per second, depending on how far the
				// heading points along x. A heading straight along +x moves the ship -6 units per
				// second.
				enemyShipVisual.localPosition += new Vector3(0, 0, (6)*Time.deltaTime*distanceAjust); 

				evaluate = ShipViewSettings.Instance.translationCurve.Evaluate(t*invManeuverabilityInterval);
				Vector3 localPosition = enemyShipVisual.localPosition;
				float targetLaneX = targetLane == 0 ? settings.enemyShipLaneBehind : targetLane == 2 ? settings.enemyShipLaneAhead : settings.enemyShipLaneAligned;
				localPosition.x = Mathf.Lerp(srcPos.x, targetLaneX, evaluate);
				enemyShipVisual.localPosition = localPosition;
			}
			t += Time.deltaTime;
			// Subtracting the interval, instead of zeroing t, carries leftover time into the next
			// interval.
			if (t > ShipViewSettings.Instance.maneuverabilityInterval)
			{
				t -= ShipViewSettings.Instance.maneuverabilityInterval;
				CalcEnemyShipLocation();
			}
		}

		public void SetManeuverability(float newPlayerManeuverability, float newEnemyManeuverability)
		{
			playerManeuverability = Mathf.Clamp01(newPlayerManeuverability);
			enemyManeuverability = Mathf.Clamp01(newEnemyManeuverability);
		}

		// Playing jingle paused situation
		public void PauseAndTargetCenter()
		{
			// Lane 1 takes effect in Update only after UnPause, because lateral movement is
			// skipped while paused.
			isPaused = true;
			targetLane = 1;
		}
		public void UnPause()
		{
			isPaused = false;
		}

		public void RestartFromCurrentPosition()
		{
			// Restarts the interval clock and picks a new target from the current pose.
			t = 0;
			CalcEnemyShipLocation();
		}
	}
}
