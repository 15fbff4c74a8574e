/*
 * Forwards this object's collision enter and exit messages in two ways: to subscribers of an event
 * and to a delegate field that can be assigned directly.
 */
using UnityEngine;

public class ColliderCollisionEvent : MonoBehaviour {

  public delegate void collisionCallback(Collision other);
  public event collisionCallback onCollisionEnter;
  public event collisionCallback onCollisionExit;

  public collisionCallback OnCollisionEnterCallback;
  public collisionCallback OnCollisionExitCallback;

  private void OnCollisionEnter(Collision other)
  {
	// Event subscribers run before the assigned delegate field, and either one may be empty.
	if (onCollisionEnter != null) {
	  onCollisionEnter.Invoke(other);
	}
	if (OnCollisionEnterCallback != null) {
		OnCollisionEnterCallback.Invoke(other);
	}
  }

  private void OnCollisionExit(Collision other)
  {
	if (onCollisionExit != null) {
	  onCollisionExit.Invoke(other);
	}
	if (OnCollisionExitCallback != null) {
		OnCollisionExitCallback.Invoke(other);
	}
  }
}
