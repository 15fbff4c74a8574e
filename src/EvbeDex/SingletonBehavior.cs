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
	public class SingletonBehavior<T> : MonoBehaviour where T : SingletonBehavior<T>
	{
		static T instance;

		public static T Instance {
			get {
				if (instance == null) {
					instance = new GameObject (typeof (T).Name).AddComponent<T> ();
				}
				return instance;
			}
		}

		public static T GetInstance ()
		{
			return instance;
		}

		/// <summary>
		/// A second live instance, for example one placed in the scene after another was created on
		/// demand, is logged; the newest one is used.
		/// </summary>
		public virtual void Awake ()
		{
			if (instance != null && instance != this) {
				Debug.LogErrorFormat ("Second instance of {0} on \"{1}\"; the one on \"{2}\" is replaced",
					typeof (T).Name, name, instance.name);
			}
			instance = (T)this;
		}

		public virtual void OnDestroy ()
		{
			if (instance == this) {
				instance = null;
			}
		}
	}
}
