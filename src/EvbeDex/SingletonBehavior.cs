using UnityEngine;

namespace EvbeDex
{
	/// <summary>
	/// A behaviour of which one instance exists, created on demand: Instance makes a GameObject
	/// named after T when none is awake. GetInstance only answers the existing one, or null, for
	/// callers such as teardown code that must not create it.
	///
	/// The created object belongs to the current scene and goes with it, so per-battle state such
	/// as the spell coordinators' station lists starts fresh in each scene.
	/// </summary>
	public class SingletonBehavior<T> : SingleInstanceBehavior<T> where T : SingletonBehavior<T>
	{
		public static new T Instance {
			get {
				if (GetInstance () == null) {
					// Its Awake registers it.
					new GameObject (typeof (T).Name).AddComponent<T> ();
				}
				return GetInstance ();
			}
		}
	}
}
