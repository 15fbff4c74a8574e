/*
 * Shows on-screen debug text through one instance per scene, reached with the static Print and
 * Clear. A message with a keyword replaces that keyword's line. A message without one goes into a
 * ring buffer of numLines slots. Every change rebuilds the whole text: keyword lines first, then a
 * separator, then the ring entries newest first. The total is capped at numLines.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugText : MonoBehaviour {

  private static DebugText _instance;

  public Text textField;
  public int numLines = 10;

  private Dictionary<string, string> logsByKeyword;
  private string[] logTextLines;
  private int currentLogIndex;

	void Awake()
	{
		// A second instance throws here; OnDestroy clears the static so that a later scene can
		// register its own.
		if (_instance != null)
		{
			throw new System.Exception("Only one DebugText instance allowed in each scene!");
		}

		if (textField == null)
		{
			throw new System.Exception("No textField assigned to DebugText!!");
		}

		_instance = this;

		textField.text = string.Empty;
		// The ring buffer size comes from numLines as it stands at Awake.
		logTextLines = new string[numLines];
		logsByKeyword = new Dictionary<string, string>();

		textField.gameObject.SetActive(false);
	}

    /// <summary>
    /// Shows msg on the line of its keyword. Scenes without a DebugText drop the message.
    /// </summary>
    public static void Print(string msg, string keyword)
    {
        if (_instance == null)
            return;
        // The text field stays hidden from Awake until there is something to show.
        _instance.textField.gameObject.SetActive(true);
        _instance.AddText(msg, keyword);
    }

    public static void Print(string msg, params object[] args)
	{
		// Formatted messages carry an empty keyword, so they go into the ring buffer.
		Print(string.Format(msg, args), string.Empty);
	}

    public static void Clear(string keyword="")
    {
        if (_instance == null)
            return;
        _instance.ClearText(keyword);
        _instance.UpdateText();
    }

    void OnDestroy()
    {
        _instance = null;
    }

    void AddText(string text, string keyword="")
    {
        if(keyword==string.Empty)
        {
            logTextLines[currentLogIndex] = text;
            currentLogIndex++;
            // The index wraps, so with numLines 10 the eleventh message overwrites the first.
            if(currentLogIndex >= numLines)
            {
                currentLogIndex = 0;
            }
        }
        else
        {
            logsByKeyword[keyword] = text;
        }
        UpdateText();
    }
   
    void ClearText(string keyword="")
    {
        if (keyword == string.Empty)
        {
            logTextLines = new string[numLines];
            currentLogIndex = 0;
        }
        else
        {
            // Clearing a keyword blanks its value and keeps the key; UpdateText skips blank
            // values.
            logsByKeyword[keyword] = string.Empty;
        }
    }

    void UpdateText()
    {
        string text = string.Empty;
        int count = 0;

        foreach( var item in logsByKeyword)
        {
            if (item.Value != string.Empty)
            {
                text += string.Format("{0}: {1}\n", item.Key, item.Value);
                // Keyword lines alone can reach the cap and leave no room for ring entries.
                if( ++count >= numLines )
                {
                    textField.text = text;
                    return;
                }
            }
        }  
        if (count > 0)
        {
            text += "~~~\n";
        }

        // The walk starts at the slot written last; an index of 0 means that slot is the final
        // one.
        int index = currentLogIndex == 0 ? (numLines - 1) : currentLogIndex - 1;
		for (int i = 0; i < numLines; i++)
		{
			if (!string.IsNullOrEmpty(logTextLines[index]))
			{
				text += logTextLines[index] + "\n";
			}
			if (--index < 0)
			{
				index = numLines - 1;
			}
            // count rises for every slot visited, empty or not, so the ring loop adds at most
            // numLines minus the number of keyword lines.
            if (++count >= numLines)
            {
                textField.text = text;
                return;
            }
		}

		textField.text = text;
    }

}
