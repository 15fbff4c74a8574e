/*
 * Each frame turns this object so that its forward axis points away from the main camera.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
	private Camera cam;

	private void Start()
	{
		cam = Camera.main;
	}
	
	private void Update()
	{
		this.transform.forward = this.transform.position - cam.transform.position;
	}
}
