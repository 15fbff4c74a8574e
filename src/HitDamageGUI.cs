/*
 * For each hit, spawns floating text under hitGuiHolder, with a localized message and color
 * gradient chosen by the hit's share of max damage. Nothing is spawned until the tutorial has been
 * played.
 */
using EvbeDex;
using TMPro;
using UnityEngine;

public class HitDamageGUI : SingleInstanceBehavior<HitDamageGUI>
{
	public GameObject theGuiPrefab;
	public Transform hitGuiHolder;

	public TMP_ColorGradient ColorLevel0;
	public TMP_ColorGradient ColorLevel1;
	public TMP_ColorGradient ColorLevel2;
	public TMP_ColorGradient ColorLevel3;
	public TMP_ColorGradient ColorLevel4;

	/// <summary>
	/// Offset on the z axis for each new hit, so successive texts sit at different depths. It steps
	/// 0, 0.1 … up to about 0.9, then wraps.
	/// </summary>
	private float depth = 0.0f;
	public float hitPercentLevel1 = 0.05f;
	public float hitPercentLevel2 = 0.4f;
	public float hitPercentLevel3 = 0.7f;

	/// <summary>
	/// Display floating damage text
	/// </summary>
	/// <param name="damage">Damage taken from the hit</param>
	/// <param name="percent">percentage of max damage taken, for generating warning messages</param>
	public void DisplayDamage(float damage, float percent)
	{
		if (!GameData.session.HasPlayedTutorial())
		{
			return;
		}

		GameObject newHit = Instantiate(theGuiPrefab, hitGuiHolder);
		newHit.transform.localPosition += new Vector3(0, 65, -depth);

		TextMeshProUGUI theText = Find.ComponentOnChild<TextMeshProUGUI>(this, newHit, "Text");
		TextMeshProUGUI theTextShadow = Find.ComponentOnChild<TextMeshProUGUI>(this, newHit, "Shadow");

		// Thresholds are checked from highest to lowest. For example, percent 0.5 is above 0.4 but
		// not above 0.7, so it gives Level3. Level1 needs positive damage, and zero damage at or
		// below 0.05 gives Level0.
		if (percent > hitPercentLevel3)
		{
			theText.text = Locale.Instance.GetString("ShipView/HitPercentMessage/Level4");
			theText.colorGradientPreset = ColorLevel4;
		}
		else if (percent > hitPercentLevel2)
		{
			theText.text = Locale.Instance.GetString("ShipView/HitPercentMessage/Level3");
			theText.colorGradientPreset = ColorLevel3;
		}
		else if (percent > hitPercentLevel1)
		{
			theText.text = Locale.Instance.GetString("ShipView/HitPercentMessage/Level2");
			theText.colorGradientPreset = ColorLevel2;
		}
		else if (damage > 0)
		{
			theText.text = Locale.Instance.GetString("ShipView/HitPercentMessage/Level1");
			theText.colorGradientPreset = ColorLevel1;
		}
		else
		{
			theText.text = Locale.Instance.GetString("ShipView/HitPercentMessage/Level0");
			theText.colorGradientPreset = ColorLevel0;
		}
		// The shadow copies the text but keeps its own color.
		theTextShadow.text = theText.text;

		
		depth = (depth + 0.1f) % 1f;
	}

}
