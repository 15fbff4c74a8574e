/*
 * Draws editor gizmo lines that join this object's children in sibling order. The child transforms
 * are cached and fetched again whenever the child count changes.
 */
using UnityEngine;

public class DrawLines : MonoBehaviour
{
	private Transform[] nodes;

	public Color col = Color.red;
	private void OnDrawGizmos()
	{
		if (nodes == null || lastLen != transform.childCount)
		{
			nodes = new Transform[transform.childCount];
			lastLen = transform.childCount;
			for (int i = 0; i < nodes.Length; ++i)
			{
				nodes[i] = transform.GetChild(i);
			}
		}

		// With fewer than two children there is nothing to join.
		if (lastLen < 2) return;

		for (int i = 0; i < nodes.Length - 1; ++i)
		{
			Vector3 t0 = nodes[i].position;
			Vector3 t1 = nodes[i + 1].position;

			Gizmos.color = col;
			Gizmos.DrawLine(t0, t1);
		}
	}

	private int lastLen = -1;
}
