using System.Collections.Generic;
using UnityEngine;

namespace EvbeDex
{
	/// <summary>
	/// The game's texts by key. They are read once from every text asset in the Resources folder
	/// "Locale": one "key=value" per line, blank lines and lines starting with # skipped, and "\n"
	/// in a value standing for a line break. A key in a later file replaces the earlier value.
	/// </summary>
	public class Locale
	{
		const string resourceFolder = "Locale";

		readonly Dictionary<string, string> strings = new Dictionary<string, string> ();

		public static Locale Instance {
			get {
				return Singleton<Locale>.Instance;
			}
		}

		public Locale ()
		{
			TextAsset[] assets = Resources.LoadAll<TextAsset> (resourceFolder);
			for (int i = 0; i < assets.Length; i++) {
				Read (assets [i]);
			}
		}

		void Read (TextAsset asset)
		{
			string[] lines = asset.text.Split ('\n');
			for (int i = 0; i < lines.Length; i++) {
				string line = lines [i].TrimEnd ('\r');
				if (line.Trim ().Length == 0 || line.StartsWith ("#")) {
					continue;
				}
				int separator = line.IndexOf ('=');
				if (separator <= 0) {
					Debug.LogWarningFormat ("Locale: line {0} of \"{1}\" is not key=value", i + 1, asset.name);
					continue;
				}
				string key = line.Substring (0, separator).Trim ();
				strings [key] = line.Substring (separator + 1).Replace ("\\n", "\n");
			}
		}

		/// <summary>
		/// A missing key is logged and comes back as the key itself, so the gap shows on screen.
		/// </summary>
		public string GetString (string key)
		{
			string value;
			if (!TryGetString (key, out value)) {
				Debug.LogWarningFormat ("Locale: no string for key \"{0}\"", key);
				return key;
			}
			return value;
		}

		public bool TryGetString (string key, out string value)
		{
			return strings.TryGetValue (key, out value);
		}

		public string Format (string key, params object[] args)
		{
			return string.Format (GetString (key), args);
		}

		public bool TryFormat (string key, out string value, params object[] args)
		{
			string template;
			if (!TryGetString (key, out template)) {
				value = null;
				return false;
			}
			value = string.Format (template, args);
			return true;
		}
	}
}
