/*
 * Switches a nav point's child visuals. Awake shows only the empty marker, InitGfx picks encounter
 * or empty from the point's type, and SetIsPoi shows only the poi marker. SetAdjacent adds or
 * removes a poiPrefabQuestionMark instance under this transform.
 */
using UnityEngine;

[RequireComponent(typeof(TetraMapNavPoint))]
[SelectionBase]
public class TetraMapNavPointGfx : MonoBehaviour
{
	public GameObject encounter;
	public GameObject empty;
	public GameObject poi;
	public GameObject visited;
	public GameObject highlight;

	GameObject poiQuestionMark;

	void Awake()
	{
		SetHighlight(false);
		encounter.SetActive(false);
		empty.SetActive(true);
		poi.SetActive(false);
	}

	public void InitGfx()
	{
		TetraMapNavPointType navPointType = GetComponent<TetraMapNavPoint>().navPointType;
		encounter.SetActive(navPointType == TetraMapNavPointType.Encounter);
		empty.SetActive(navPointType == TetraMapNavPointType.Empty);
		poi.SetActive(false);
	}

	public void SetIsPoi()
	{
		encounter.SetActive(false);
		empty.SetActive(false);
		poi.SetActive(true);
	}

	public void SetVisited()
	{
	}

	public void SetHighlight(bool flag)
	{
		highlight.SetActive(flag);
	}

	public void SetAdjacent(bool flag)
	{
		// The null checks make repeated calls with the same flag do nothing, so this method keeps
		// at most one instance alive at a time.
		if (flag && poiQuestionMark == null)
		{
			poiQuestionMark = UnityEngine.Object.Instantiate(EvbeDex.SingleInstanceBehavior<TetraMapGeneratorSettings>.Instance.poiPrefabQuestionMark, transform);
		}
		else if (!flag && poiQuestionMark != null)
		{
			UnityEngine.Object.Destroy(poiQuestionMark);
			poiQuestionMark = null;
		}
	}
}
