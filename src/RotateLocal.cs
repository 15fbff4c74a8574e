using UnityEngine;


/// <summary>
/// Rotates about its own axes by these degrees every frame, not scaled by frame time.
/// </summary>
public class RotateLocal : MonoBehaviour {

	public float speedX;
	public float speedY;
	public float speedZ;

	void Update () {
		transform.Rotate(speedX, speedY, speedZ, Space.Self);
	}
}
