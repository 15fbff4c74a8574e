/*
 * Moves the object to its parent's origin once, when it awakens.
 */
using UnityEngine;

public class ZeroPositionAtAwake : MonoBehaviour {
	void Awake ()
	{
		this.transform.localPosition = Vector3.zero;
	}
}
