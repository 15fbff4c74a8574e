/*
 * Switches the assigned sword collider object on or off through two public methods.
 */
using UnityEngine;

public class SwordColliderOnOff : MonoBehaviour
{
	public GameObject swordCollider;
	
	public void SwordColliderOn()
	{
		swordCollider.SetActive(true);
	}

	public void SwordColliderOff()
	{
		swordCollider.SetActive(false);
	}
}
