using UnityEngine;
using EvbeDex;

/// <summary>
/// Keeps calling ReturnObject every frame after expiry unless the pool deactivates the object or
/// resets timeToPool.
/// </summary>
public class TimeToPool : MonoBehaviour
{
	public float timeToPool = 5.0f;	// time for the gameObject to live until it is returned to the pool
	
	void Update()
	{
		timeToPool -= Time.deltaTime;
		if (timeToPool <= 0.0f)
			SingletonBehavior<ObjectPoolManager>.Instance.ReturnObject(gameObject);
	}
}
