/*
 * Eases this object toward the position and rotation of a target transform, and uses the main
 * camera when no target is set. Position follows Vector3.SmoothDamp. Rotation is damped one
 * quaternion component at a time, with rotationOffset applied in the target's local frame. Both
 * velocities are kept in fields from one frame to the next.
 */
using UnityEngine;

public class FollowPose : MonoBehaviour
{
	[Tooltip("The object to follow if not main camera")]
	public Transform objectToFollow;

	[Tooltip("How long it takes for the object to settle at the target object's position")]
	[SerializeField]
	private float movementSmoothTime = 0.2f;

	[Tooltip("How long it takes for the object to settle at the target object's rotation")]
	[SerializeField]
	private float rotationSmoothTime = 0.2f;

	public Vector3 rotationOffset;

	/// <summary>
	/// This field hides Component.transform and holds the cached value set in Awake.
	/// </summary>
	private Transform transform;

	Vector3 movementVelocity;
	Quaternion rotationVelocity;

	Transform mainCamera;

	private void Awake()
	{
		transform = base.transform;

		mainCamera = Camera.main.transform;
	}

	private void Update()
	{
		Transform sourceTransform = objectToFollow;
		if (sourceTransform == null)
		{
			sourceTransform = mainCamera;
			if (sourceTransform == null)
			{
				return;
			}
		}

		transform.position = Vector3.SmoothDamp(transform.position, sourceTransform.position, ref movementVelocity, movementSmoothTime);

		Quaternion rotation = sourceTransform.rotation * Quaternion.Euler(rotationOffset);
		transform.rotation = SmoothDamp(transform.rotation, rotation, ref rotationVelocity, rotationSmoothTime);
	}

	public static Quaternion SmoothDamp(Quaternion rot, Quaternion target, ref Quaternion deriv, float time)
	{
		float dot = Quaternion.Dot(rot, target);
		// q and -q describe the same rotation; flipping the target into the same hemisphere as the
		// current rotation makes the damping take the shorter arc.
		float multi = dot > 0f ? 1f : -1f;
		target.x *= multi;
		target.y *= multi;
		target.z *= multi;
		target.w *= multi;

		// Damping each component on its own gives a non-unit result, so it is normalized back to a
		// valid rotation.
		Vector4 result = new Vector4(
			Mathf.SmoothDamp(rot.x, target.x, ref deriv.x, time),
			Mathf.SmoothDamp(rot.y, target.y, ref deriv.y, time),
			Mathf.SmoothDamp(rot.z, target.z, ref deriv.z, time),
			Mathf.SmoothDamp(rot.w, target.w, ref deriv.w, time)).normalized;

		// The velocity is rebuilt from the normalized step so that the next frame continues from
		// the actual change; at 60 fps fdelta is 60.
		float fdelta = 1f / Time.deltaTime;

		deriv.x = (result.x - rot.x) * fdelta;
		deriv.y = (result.y - rot.y) * fdelta;
		deriv.z = (result.z - rot.z) * fdelta;
		deriv.w = (result.w - rot.w) * fdelta;

		return new Quaternion(result.x, result.y, result.z, result.w);
	}
}
