using UnityEngine;

namespace EvbeDex
{
	public static class ComponentValidation
	{
		/// <summary>
		/// Checks a field that the scene must set. When it is missing, the error names the field
		/// and the behaviour is disabled, so it does not run half set up; true tells the caller to
		/// stop its own setup.
		/// </summary>
		public static bool DisableIfNull (Behaviour behaviour, object value, string name)
		{
			// A destroyed engine object is not a null reference, but counts as missing.
			bool missing = value == null || (value is Object && (Object)value == null);
			if (!missing) {
				return false;
			}
			Debug.LogErrorFormat ("{0}: field \"{1}\" is not set; disabling", behaviour, name);
			behaviour.enabled = false;
			return true;
		}
	}
}
