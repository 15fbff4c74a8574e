/*
 * Rotates the object each frame by fixed degrees about each axis, independent of frame time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Rotate : MonoBehaviour {
	public float speedX;
	public float speedZ;
	public float speedY = 1.0f;

  void Update()
  {
	this.transform.Rotate(speedX, speedY, speedZ);
  }
}
