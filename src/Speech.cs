using System;
using UnityEngine;
using EvbeDex;

/// <summary>
/// Plays a line of dialogue.
/// </summary>
public class Speech : SingletonBehavior<Speech>
{
    /// <summary>
    /// Say always reports a one-line sequence at index 0, so listeners treat every such line as the
    /// first.
    /// </summary>
    public struct Context
    {
        public int sequenceLength;
        public int indexInSequence;
    }

    public event Action<LineDefinitions.Line, Context> startLine;

    /// <summary>
    /// Plays a specified line of dialogue.
    /// </summary>
    /// <param name="line">The line to play.</param>
    public void Say (LineDefinitions.Line line)
    {
        var context = new Context ()
        {
            sequenceLength = 1,
            indexInSequence = 0
        };

        // With no listeners the line is dropped rather than queued.
        if (startLine == null)
        {
            Debug.LogWarningFormat ("No startLine registered on {0}", this);
            return;
        }

        Debug.LogFormat ("Playing {0} on {1}", line.id, this);
        startLine (line, context);
    }

    /// <summary>
    /// Plays a random line from the specified group.
    /// </summary>
    /// <param name="groupName">Name of the group to pick from.</param>
    public void SayRandom (string groupName)
    {
        var lineDefinitions = LineDefinitions.Instance;

        LineDefinitions.Group group;
        if (!lineDefinitions.GetGroupByName (groupName, out group))
        {
            Debug.LogErrorFormat ("Group not found: \"{0}\"", groupName);
            return;
        }

        var count = group.linesInGroup.Length;
        // The integer Range excludes its max, so the index lies in [0, count).
        var index = UnityEngine.Random.Range (0, count);
        // Groups hold indices into lines, not ids.
        var lineIndex = group.linesInGroup[index];
        var line = lineDefinitions.lines[lineIndex];

        Say (line);
    }
}
