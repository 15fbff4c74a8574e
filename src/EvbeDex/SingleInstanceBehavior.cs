using UnityEngine;

namespace EvbeDex
{
	/// <summary>
	/// A behaviour of which a scene holds one instance, reachable through Instance once its Awake
	/// has run. Nothing is created on demand: Instance is null while no instance is awake, so
	/// callers that may run without one ask GetInstance and test for null.
	/// </summary>
	public class SingleInstanceBehavior<T> : MonoBehaviour where T : SingleInstanceBehavior<T>
	{
		static T instance;

		public static T Instance {
			get {
				return instance;
			}
		}

		public static T GetInstance ()
		{
			return instance;
		}

		/// <summary>
		/// A second live instance is a scene error. It is logged, and the newest instance is used,
		/// so a scene that is loaded while the old one is still being torn down works.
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
