/*
 * Forwards this object's trigger enter and exit messages in two ways: to subscribers of an event
 * and to a delegate field that can be assigned directly.
 */
using UnityEngine;

public class ColliderTriggerEvent : MonoBehaviour {

  public delegate void triggerCallback(Collider other);
  public event triggerCallback onTriggerEnter;
  public event triggerCallback onTriggerExit;

  public triggerCallback OnTriggerEnterCallback;
  public triggerCallback OnTriggerExitCallback;

  private void OnTriggerEnter(Collider other)
  {
	// Event subscribers run before the assigned delegate field, and either one may be empty.
	if (onTriggerEnter != null) {
	  onTriggerEnter.Invoke(other);
	}
	if (OnTriggerEnterCallback != null)
	{
	  OnTriggerEnterCallback.Invoke(other);
	}
  }

  private void OnTriggerExit(Collider other)
  {
    if (onTriggerExit != null) {
      onTriggerExit.Invoke(other);
    }
    if( OnTriggerExitCallback != null ) {
      OnTriggerExitCallback.Invoke(other);
    }
  }
}
