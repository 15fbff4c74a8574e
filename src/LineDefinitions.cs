using System;
using System.Collections.Generic;
using UnityEngine;
using EvbeDex;

/// <summary>
/// A singleton asset that contains all line definitions compiled from one or more spreadsheets.
/// </summary>
public class LineDefinitions : SingleInstanceBehavior<LineDefinitions>
{
    public const string BASE_PATH_AUDIO = "Speech/Sound/";
    public const string BASE_PATH_ANIMATION = "Speech/Animation/";

    [Tooltip ("ID of Google Drive spreadsheet to load lines from")]
    public string spreadsheetId;

    [Tooltip ("Sheets to load lines from")]
    public string[] sheets;

    [Serializable]
    public struct Line
    {
        /// <summary>
        /// The unique ID of the line.
        /// </summary>
        public string id;

        /// <summary>
        /// If not null, the animation to play back with the clip.
        /// </summary>
        public string animation;

        /// <summary>
        /// The character the line belongs to.
        /// </summary>
        public string character;
    }

    /// <summary>
    /// Indices are ushort, so a group can only point at the first 65536 lines.
    /// </summary>
    [Serializable]
    public struct Group
    {
        /// <summary>
        /// The unique name of the group.
        /// </summary>
        public string name;

        /// <summary>
        /// The group type
        /// </summary>
        public GroupType type;

        /// <summary>
        /// An array of the indices of the lines that belong to the group.
        /// </summary>
        public ushort[] linesInGroup;
    }

    public enum GroupType
    {
        Default,
        Sequential,
        Random
    }

    /// <summary>
    /// Must be sorted by name with ordinal comparison, because GetGroupByName binary-searches it;
    /// unsorted entries can be missed.
    /// </summary>
    public Group[] groups;
    /// <summary>
    /// Must be sorted by id with ordinal comparison for GetLineById; linesInGroup stores indices
    /// into this array, so reordering it changes group contents.
    /// </summary>
    public Line[] lines;

    /// <summary>
    /// Returned on a failed lookup so callers still get a non-null, empty line list.
    /// </summary>
    private static readonly Group dummyGroup = new Group ()
    {
        name = "Dummy",
        type = GroupType.Default,
        linesInGroup = new ushort[0]
    };

    private static readonly Line dummyLine = new Line ()
    {
        id = "Dummy",
        animation = "Dummy",
        character = "Dummy"
    };

    /// <summary>
    /// The ordinal comparison here has to match the order the lines array was sorted in.
    /// </summary>
    class LineComparer : IComparer<Line>
    {
        public int Compare (Line x, Line y)
        {
            return string.Compare (x.id, y.id, StringComparison.Ordinal);
        }
    }
    private LineComparer lineComparer = new LineComparer ();

    class GroupComparer : IComparer<Group>
    {
        public int Compare (Group x, Group y)
        {
            return string.Compare (x.name, y.name, StringComparison.Ordinal);
        }
    }
    private GroupComparer groupComparer = new GroupComparer ();

    public static string GetAudioPath (Line line)
    {
        return BASE_PATH_AUDIO + line.id;
    }

    public static bool GetAudioClip (Line line, out AudioClip audioClip)
    {
        audioClip = Resources.Load<AudioClip> (GetAudioPath (line));
        return audioClip != null;
    }

    public static bool GetSpeechData (Line line, out TextAsset speechData)
    {
        // Mouth data is a TextAsset named after the line id with "_Mouth" under the animation
        // path; a missing asset yields false.
        speechData = Resources.Load (BASE_PATH_ANIMATION + line.id + "_Mouth") as TextAsset;
        return speechData != null;
    }

    public bool GetLineById (string id, out Line line)
    {
        // The probe sets only id, because the comparer reads nothing else.
        var index = Array.BinarySearch (lines, new Line () { id = id }, lineComparer);

        if (index < 0)
        {
            line = dummyLine;
            return false;
        }

        line = lines[index];
        return true;
    }

    public bool GetGroupByName (string name, out Group group)
    {
        var index = Array.BinarySearch (groups, new Group () { name = name }, groupComparer);

        if (index < 0)
        {
            group = dummyGroup;
            return false;
        }

        group = groups[index];
        return true;
    }
}
