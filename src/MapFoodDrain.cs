/*
 * Rises, slows under a constant downward acceleration, shrinks as it slows, then deactivates.
 */
using UnityEngine;

public class MapFoodDrain : MonoBehaviour
{
	private Vector3 velocity = 0.16f * Vector3.up;
	private Vector3 gravity = -0.05f * Vector3.up;

	private void Update()
	{
		// euler
		this.transform.localPosition += Time.deltaTime * velocity;
		velocity += Time.deltaTime * gravity;

		// scale the object
		float scale = Mathf.Clamp01(30.0f * velocity.y - 2.0f);

		if (scale <= 0.0f)
		{
			this.gameObject.SetActive(false);
		}

		this.transform.localScale = scale * Vector3.one;
	}
}
