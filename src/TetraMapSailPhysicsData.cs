/*
 * Holds sail velocities and two PID controllers with preset gains. Reset clears the controllers'
 * history and zeroes both velocities.
 */
using UnityEngine;

public sealed class TetraMapSailPhysicsData
{
	public float rotationVelocity;
	public Vector3 translationVelocity;

	public TetraMath.PidScalar pidRotation = new TetraMath.PidScalar()
	{
		kp = 2f,
		ki = 0f,
		kd = 0.8f
	};

	public TetraMath.PidVector pidTranslation = new TetraMath.PidVector()
	{
		kp = 2.5f,
		ki = 0.0f,
		kd = 0.005f
	};

	public void Reset()
	{
		pidRotation.ResetCache();
		pidTranslation.ResetCache();

		rotationVelocity = 0f;
		translationVelocity = Vector3.zero;
	}
}
