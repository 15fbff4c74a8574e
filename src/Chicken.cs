/*
 * Empty MonoBehaviour component whose Awake does nothing.
 */
using UnityEngine;

public class Chicken : MonoBehaviour {
	
	private void Awake()
	{
		
	}
}
