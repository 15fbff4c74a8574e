/*
 * Builds tagged logging delegates. Get picks a Unity Debug method by severity flag and returns a
 * closure. The closure prefixes the tag names, writes to the console and, when a scene RGLogger
 * has a GameUi, appends the same text to the first Text under it. Awake empties that Text so the
 * on-screen log starts blank.
 */
using System;

using EvbeDex;

using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class RGLogger : MonoBehaviour {
    [Flags]
    public enum Tag {
        Info                = 1 << 0,
        Warn                = 1 << 1,
        Error               = 1 << 2,

        LoadSave            = 1 << 3,
        Occurance           = 1 << 4,
        Narrative           = 1 << 5,
        Scenario            = 1 << 6,

        /// <summary>
        /// Builder members also carry the Scenario bit, so a test against Tag.Scenario matches them
        /// too.
        /// </summary>
        ScenarioBuilder     = Scenario | (1 << 7),
        ScenarioNodeBuilder = Scenario | (1 << 8),

        Maneuvering         = 1 << 9
    }

    public delegate void Logger (string format, params object[] args);


    public GameObject GameUi;

    [EnumFlag]
    public Tag activeTags;

    static RGLogger instance;

    public static Logger Get (Tag tags) {
        Logger log;

        // Error takes precedence over Warn when both bits are set.
        if ((tags & Tag.Error) != 0) {
            log = Debug.LogErrorFormat;
        }
        else if ((tags & Tag.Warn) != 0) {
            log = Debug.LogWarningFormat;
        }
        else {
            log = Debug.LogFormat;
        }

        return (string format, object[] args) => {
            if (instance == null) {
                // The scene instance is found on first use and cached in a static; while none
                // exists the search repeats on every call.
                instance = FindObjectOfType<RGLogger>();
            }

            string formattedMessage = string.Format ("[" + tags.ToString() + "] " + format, args);
            // Passing the message as an argument keeps braces inside it from being parsed as
            // format items a second time.
            log ("{0}", formattedMessage);

            if (instance != null && instance.GameUi != null) {
                var uiText = instance.GameUi.GetComponentInChildren<Text> (true);
                uiText.text = uiText.text + '\n' + formattedMessage;
            }
        };
    }

	void Awake () {
        if (GameUi != null) {
            GameUi.GetComponentInChildren<Text>(true).text = string.Empty;
        }
	}
}
