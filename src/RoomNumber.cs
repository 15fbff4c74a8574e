/*
 * Holds a single integer, set on the component.
 */
using UnityEngine;

public class RoomNumber : MonoBehaviour
{
	public int roomNumber;
}
