/*
 * Shows repair progress with a blinking wrench icon. Each SetProgress call keeps the meter visible
 * for one more second, after which Update hides the object.
 */
using EvbeDex;
using UnityEngine;

public class RepairMeter : MonoBehaviour
{
	private Transform repairIcon;
	private ProgressMeter repairProgress;

	private float repairBlinkCountdown = 0;
	private float repairHideCountdown = 0;

	private void Awake()
	{
		this.repairIcon = Find.ChildTransformByName(this, "Wrench");
		this.repairProgress = Find.ComponentOnChild<ProgressMeter>(this, "ProgressMeter");
	}

	public void SetProgress(float progress)
	{
		if (!gameObject.activeSelf)
		{
			// Zeroing the countdown makes the wrench toggle on the first Update after the meter
			// reappears.
			repairBlinkCountdown = 0;
			gameObject.SetActive(true);
		}
		repairHideCountdown = 1;
		repairProgress.SetProgress(progress);
	}

	private void Update()
	{
		repairBlinkCountdown -= Time.deltaTime;
		repairHideCountdown -= Time.deltaTime;

		if (repairBlinkCountdown <= 0)
		{
			repairIcon.gameObject.SetActive(!repairIcon.gameObject.activeSelf);
			// The icon toggles every 0.2 s, so one full on-off cycle takes 0.4 s.
			repairBlinkCountdown = 0.2f;
		}

		if (repairHideCountdown <= 0)
		{
			gameObject.SetActive(false);
		}
	}
}
