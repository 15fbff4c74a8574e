/*
 * Rocks the object about its local X and Z axes with two sine waves of separate strength and
 * speed, keeping its current Y rotation.
 */
using UnityEngine;

namespace captainscabin {
public class Bobbing : MonoBehaviour
{
	public float bobStrX = 2f;
	public float bobStrZ = 2f;

	public float bobSpdX = 2f;
	public float bobSpdZ = 1.43f;


	float timeOffsetX, timeOffsetZ;

	void Start ()
	{
		// Random starting phases keep several bobbing objects out of step.
		timeOffsetX = 2f * Mathf.PI * Random.value;
		timeOffsetZ = 2f * Mathf.PI * Random.value;
	}

	void Update ()
	{
		var bobMotionX = bobStrX * Mathf.Sin (bobSpdX * (timeOffsetX + Time.time));
		var bobMotionY = bobStrZ * Mathf.Sin (bobSpdZ * (timeOffsetZ + Time.time));

		var eulerAngle = transform.localRotation.eulerAngles;
		transform.localRotation = Quaternion.Euler (bobMotionX, eulerAngle.y, bobMotionY);
	}

}

}
