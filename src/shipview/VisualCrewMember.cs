/*
 * Controls one crew member's visuals: the animator state and speed, the health ring, the hover and
 * selection highlights, and a flag for when the damage animation event fired.
 */
using UnityEngine;

namespace shipview
{
	public class VisualCrewMember : MonoBehaviour
	{
		Animator anim;
		HealthMeterTransition healthBar;
		AnimationCallbacks animCb;
		GameObject highlight;
		GameObject selection;

		int applyDamageFrame;
		/// <summary>
		/// The number of frames after the damage animation event during which
		/// ReadAndClearApplyDamageFrameOccured still reports it.
		/// </summary>
		const int ApplyDamageDelay = 60;

		public float Health
		{
			get { return healthBar.Health; }
			set { healthBar.Health = value; }
		}

		public void SetHealthWithoutTransition(float health)
		{
			healthBar.SetHealthWithoutTransition(health);
		}

		CrewAnimationState currentState = CrewAnimationState.Idle;

		public CrewAnimationState Animation
		{
			get
			{
				return currentState;
			}
			set
			{
				// A repeated Idle is ignored. Any other assignment rewrites the State parameter
				// and resets the speed to 1, so a custom AnimationSpeed is lost on each state
				// change.
				if (value == CrewAnimationState.Idle && currentState == CrewAnimationState.Idle) {
					return;
				}

				currentState = value;
				anim.SetInteger("State", (int) currentState);
				if (anim.speed != 1f)
					anim.speed = 1f;
			}
		}

		public bool IsWalkAnimationRunning
		{
			get
			{
				return currentState == CrewAnimationState.Walk ||
					currentState == CrewAnimationState.WalkSteal ||
					currentState == CrewAnimationState.WalkWoundedMedium ||
					currentState == CrewAnimationState.WalkWoundedHeavy;
			}
		}

		public float AnimationSpeed
		{
			get { return anim.speed; }
			set { anim.speed = value; }
		}

		public void SetWalkRunBlend(float val)
		{
			anim.SetFloat("WalkRunBlend", val);
		}

		void Awake()
		{
			healthBar = EvbeDex.Find.ComponentOnChild<HealthMeterTransition>(this, "CharHealth/Ring");
			anim = EvbeDex.Find.ComponentOnChild<Animator>(this, "Model");
			highlight = EvbeDex.Find.ChildByName(this, "DudeGraphicsHighlighted");
			selection = EvbeDex.Find.ChildByName(this, "DudeGraphicsSelected");

			Animation = CrewAnimationState.Idle;

			animCb = GetComponentInChildren<AnimationCallbacks>();
			if(animCb == null) {
				// The damage event hookup below needs this component, so a missing one stops
				// Awake.
				throw new System.Exception("COULD NOT FIND AnimationCallbacks-component on Visual Crew Member " + name);
			}

			animCb.OnApplyDamage += OnApplyDamage;
		}

		void OnDestroy()
		{
			animCb.OnApplyDamage -= OnApplyDamage;
		}

		public void SetHoover(bool isOver)
		{
			highlight.SetActive(isOver);
			// Hovering always clears the selection marker.
			selection.SetActive(false);
			healthBar.ExplicitShowHealthbar(isOver);
		}

		public void SetSelected(bool isSelected)
		{
			selection.SetActive(isSelected);
			healthBar.ExplicitShowHealthbar(isSelected);
		}

		void OnApplyDamage()
		{
			applyDamageFrame = Time.frameCount;
		}

		/// <summary>
		/// Returns true only if the damage event fired within the last 60 frames. The flag is
		/// cleared either way, so each event is reported at most once.
		/// </summary>
		public bool ReadAndClearApplyDamageFrameOccured()
		{
			if (applyDamageFrame <= 0)
				return false;

			bool result = Time.frameCount < applyDamageFrame + ApplyDamageDelay;
			applyDamageFrame = 0;
			return result;
		}
	}
}
