using UnityEngine;

/// <summary>
/// Destroys its GameObject once the countdown reaches zero or below. The field is decremented in
/// place, so it reads as the remaining time.
/// </summary>
public class TimeToLive : MonoBehaviour
{
	public float timeToLive = 5.0f;	// time for the gameObject to live until it is destroyed

	void Update()
	{
		timeToLive -= Time.deltaTime;
		if (timeToLive <= 0.0f)
			Destroy(this.gameObject);
	}
}
