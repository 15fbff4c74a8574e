using UnityEngine;
public class TooltipManager : EvbeDex.SingleInstanceBehavior<TooltipManager>
{
	private Tooltip[]  tooltipPool;
	private TooltipData[] dataPool; 

	/// <summary>
	/// Per-slot state, running in parallel with tooltipPool by index.
	/// </summary>
	private struct TooltipData
	{
		
		public Transform followObject;
		public string text;

		public int lastInvokeTime;
		public bool isShowing;
	}

	private float defaultDelay = 0.5f;

	public override void Awake()
	{
		base.Awake();
		// At most three tooltips can show at once; further requests are ignored.
		int numberOfTooltips = 3;
		tooltipPool = new Tooltip[numberOfTooltips];
		dataPool = new TooltipData[numberOfTooltips];

		for (int i = 0; i < numberOfTooltips; i++) {
			GameObject tooltip = Instantiate(shipview.ShipViewPrefabs.Instance.tooltip);
			Tooltip t = tooltip.GetComponent<Tooltip>();
			t.HideWithoutTransition();
			t.ForceZPlane(0.58f);
			// This placeholder text also differs from any key, so the first request always applies
			// its localized text.
			t.SetText("hej");
			tooltipPool[i] = t;
		}
	}

	public void ShowTooltipFor(Transform obj, string stringID, float delay = -1)
	{
		int tooltipIndex = GetTooltipIndex(obj);
		if (tooltipIndex > -1) {
			if (dataPool[tooltipIndex].text != stringID) {
				dataPool[tooltipIndex].text = stringID;
				tooltipPool[tooltipIndex].SetLocalizedTextKey(stringID);
			}

			if (!dataPool[tooltipIndex].isShowing) {
				dataPool[tooltipIndex].isShowing = true;
				// A negative delay selects the default of 0.5 seconds.
				tooltipPool[tooltipIndex].Show(delay > -1 ? delay : defaultDelay);
			}
		}
	}

	public void HideTooltipFor(Transform obj)
	{
		int tooltipIndex = GetTooltipIndex(obj);
		if (tooltipIndex > -1) {
			tooltipPool[tooltipIndex].Hide();
			dataPool[tooltipIndex].followObject = null;
			dataPool[tooltipIndex].isShowing = false;
		}
	}

	/// <summary>
	/// Returns the slot already following obj, or else claims the first slot that is not
	/// displaying, or -1 when every slot is busy.
	/// </summary>
	private int GetTooltipIndex(Transform obj)
	{
		// first, see if we are already displaying a tooltip for this obj
		for (int i = 0; i < dataPool.Length; i++) {
			if (dataPool[i].followObject == obj) {
				return i; // this is the index of the tooltip that belongs to this obj.
			}
		}

		// If we're not found, find an unused tooltip and assign it
		for (int i = 0; i < tooltipPool.Length; i++) {
			if (!tooltipPool[i].IsDisplaying) {
				dataPool[i].followObject = obj;
				dataPool[i].isShowing = false;
				return i;
			}
		}

		return -1;


	}

	void Update()
	{
		// update all tooltip that are showing.
		// Hide them if we loose their object.
		for (int i = 0; i < tooltipPool.Length; i++) {
			if (dataPool[i].isShowing) {
				// Unity's null check catches a followed object that has been destroyed.
				if (dataPool[i].followObject == null) {
					dataPool[i].isShowing = false;
					tooltipPool[i].Hide();
				} else {
					tooltipPool[i].SetPos(dataPool[i].followObject.position);
				}
			}
		}
	}
}
