/*
 * An empty component that adds no behavior; it carries meaning only by its presence on a
 * GameObject.
 */
using UnityEngine;

public class PlayerShipShield : MonoBehaviour
{
}
