/*
 * Empty inspector attribute; RGLogger marks its activeTags flag field with it.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute { }
