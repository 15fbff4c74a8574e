/*
 * Abstract component base requiring subclasses to create and destroy a singleton.
 */
using EvbeDex;
using UnityEngine;

namespace shipview
{
	public abstract class CreateSingleton : MonoBehaviour
	{
		public abstract void MakeSingleton ();
		public abstract void DestroySingleton ();
	}
}
