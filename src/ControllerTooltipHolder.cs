/*
 * Collects controller tooltips under the controller pointer and exposes the tooltip alpha reported
 * by the tracked controller's current arm model.
 */
using EvbeDex;
using UnityEngine;

public class ControllerTooltipHolder : SingleInstanceBehavior<ControllerTooltipHolder>
{
	private GvrTrackedController gvrTrackedController;

	public override void Awake()
	{
		base.Awake();
		this.gvrTrackedController = Find.ComponentOnGameObject<GvrTrackedController>(this);
	}

	public void AddTooltip(Transform tooltip)
	{
		tooltip.SetParent(transform);
	}

	public float TooltipAlpha
	{
		get
		{
			return gvrTrackedController.ArmModel.TooltipAlphaValue;
		}
	}
}
