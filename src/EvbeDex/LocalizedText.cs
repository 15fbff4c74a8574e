using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EvbeDex
{
	/// <summary>
	/// Shows the localized string of a key in the text component on the same GameObject, with
	/// {0}, {1} ... replaced by the template arguments. The key is set in the scene; until there is
	/// one or a string is shown, the text keeps what it holds.
	/// </summary>
	public class LocalizedText : MonoBehaviour
	{
		public string key;

		string shownString;

		readonly List<string> templateArguments = new List<string> ();

		void Start ()
		{
			Refresh ();
		}

		/// <summary>
		/// Shows a string that is already localized, such as a loading tip, in place of the key's.
		/// </summary>
		public void ShowString (string text)
		{
			key = null;
			shownString = text;
			Refresh ();
		}

		public void SetTemplateArgument (int index, string value)
		{
			while (templateArguments.Count <= index) {
				templateArguments.Add (string.Empty);
			}
			templateArguments [index] = value;
			Refresh ();
		}

		/// <summary>
		/// Arguments are replaced one by one rather than with string.Format, so a template with
		/// fewer arguments set than it names, or with other braces, still shows.
		/// </summary>
		void Refresh ()
		{
			string text = shownString;
			if (!string.IsNullOrEmpty (key)) {
				text = Locale.Instance.GetString (key);
			} else if (text == null) {
				return;
			}
			for (int i = 0; i < templateArguments.Count; i++) {
				text = text.Replace ("{" + i + "}", templateArguments [i]);
			}

			// The game's labels are either kind of text component.
			TMP_Text textMeshPro = GetComponent<TMP_Text> ();
			if (textMeshPro != null) {
				textMeshPro.text = text;
				return;
			}
			Text uiText = GetComponent<Text> ();
			if (uiText != null) {
				uiText.text = text;
				return;
			}
			Debug.LogErrorFormat ("LocalizedText on \"{0}\" has no text component", name);
		}
	}
}
