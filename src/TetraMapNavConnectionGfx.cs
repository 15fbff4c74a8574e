/*
 * Draws a map connection as a two-point line between the connection's endpoints, also while in
 * edit mode. SetProximity shows or hides that line.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UnityEngine.LineRenderer))]
[RequireComponent(typeof(TetraMapNavConnection))]
[SelectionBase]
public class TetraMapNavConnectionGfx : MonoBehaviour
{
	public Color notAdjacent = new Color(0.18f, 0.33f, 0.44f);
	public Color adjacent = new Color(1.00f, 0.66f, 0.03f);
	public Color highlight = new Color(1.00f, 0.40f, 0.50f);

	void Start()
	{
		RefreshLineRenderer();
	}

	public void RefreshLineRenderer()
	{
		TetraMapNavConnection conn = GetComponent<TetraMapNavConnection>();
		LineRenderer lr = GetComponent<LineRenderer>();
		lr.startColor = notAdjacent;
		lr.endColor = notAdjacent;
		lr.positionCount = 2;
		// The endpoints are the world positions of p0 and p1 shifted by this object's local
		// position. The colour goes back to notAdjacent on every refresh.
		lr.SetPositions(new Vector3[] {
			transform.localPosition + conn.p0.transform.position,
			transform.localPosition + conn.p1.transform.position
		});
	}

	public void SetProximity(bool isAdjacent)
	{
		GetComponent<LineRenderer>().enabled = isAdjacent;
	}

	public void SetHighlight(bool flag)
	{
		GetComponent<LineRenderer>().startColor = highlight;
		GetComponent<LineRenderer>().endColor = highlight;
	}
}
