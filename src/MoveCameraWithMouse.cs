/*
 * Yaws the object with horizontal mouse movement and pitches it with vertical movement, with roll
 * set to zero; Awake schedules this component's destruction.
 */
using UnityEngine;

public class MoveCameraWithMouse : MonoBehaviour
{
	public float moveFactor = 0.5f;

	private void Awake()
	{
		Destroy(this);
	}

	private void Update()
	{
		Vector3 current = transform.eulerAngles;
		float x = current.y + Input.GetAxis("Mouse X") * moveFactor;
		float y = current.x - Input.GetAxis("Mouse Y") * moveFactor;
		transform.eulerAngles = new Vector3(y, x, 0);
	}
}
