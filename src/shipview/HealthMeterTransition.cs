using EvbeDex;
using UnityEngine;
using System.Collections;

namespace shipview
{
	/// <summary>
	/// Health bar that stays visible while health is at or below 0.25 and otherwise hides two
	/// seconds after each change.
	/// </summary>
	public class HealthMeterTransition : ProgressMeter
	{
		private GameObject healthParent;

		private Coroutine hideHealth;

		private float health = 1;

		public float Health
		{
			get
			{
				return health;
			}
			set
			{
				health = Mathf.Clamp01(value);

				SetVisible(true);
				SetProgress(health);

				// Restarting the timer makes a run of quick hits keep the bar up until two seconds
				// after the last one.
				if (hideHealth != null)
				{
					StopCoroutine(hideHealth);
					hideHealth = null;
				}

				if (health > 0.25f)
				{
					hideHealth = StartCoroutine(HideHealthbarAfterDuration());
				}
			}
		}

		public void SetHealthWithoutTransition(float health)
		{
			// The parameter hides the field, so the field is reached through this and the Health
			// property sees the new value.
			this.health = Mathf.Clamp01(health);
			SetProgress(this.health);
			SetVisible(this.health <= 0.25f);
		}

		private IEnumerator HideHealthbarAfterDuration()
		{
			yield return new WaitForSeconds(2);
			hideHealth = null;
			SetVisible(false);
		}

		public void ExplicitShowHealthbar(bool doShow)
		{
			// don't overwrite anything if it's currently different and trying to hide the bar
			if (!doShow && hideHealth != null)
			{
				return;
			}
			if (!doShow && health <= 0.25f)
			{
				return;
			}

			SetVisible(doShow);
		}

		private void OnDestroy()
		{
			StopAllCoroutines();
		}

	}
}
