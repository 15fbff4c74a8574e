/*
 * Destroys its whole GameObject as soon as the component wakes.
 */
using UnityEngine;

public class DestroyIfRelease : MonoBehaviour
{
	private void Awake()
	{
		Destroy(this.gameObject);
	}
}
