/*
 * Shared helpers: enum listing and exact-name parsing, order-ignoring list removal, a release test
 * across controller, keyboard and mouse, the camera rig center, and health-to-display rounding.
 */
using System.Collections.Generic;
using System.Linq;
using TButt;
using UnityEngine;

public static class TetraHelpers
{
    public static T[] EnumToArray<T>()
    {
        // Distinct, as GetValues repeats a value once for each name it has.
        return System.Enum.GetValues(typeof(T)).OfType<object>().Select(o => (T)o).Distinct().ToArray();
    }

    public static bool EnumTryParse<T>(string enumName, out T enumValue)
    {
        // Exact, case-sensitive name match, so numeric or differently cased strings return false.
        bool exists = System.Enum.GetNames(typeof(T)).Contains(enumName);
        if (!exists)
        {
            enumValue = default(T);
            return false;
        }

        enumValue = (T)System.Enum.Parse(typeof(T), enumName);
        return true;
    }

    public static void ReplaceWithLast<T>(this List<T> li, int index)
    {
        // The last item overwrites slot index and the tail is dropped, so order is lost; an empty
        // list throws.
        int indexLast = li.Count - 1;
        li[index] = li[indexLast];
        li.RemoveAt(indexLast);
    }
    
    public static bool IsClick()
    {
        bool b    = TBDaydreamController.GetButtonUp(TBAVRInputType.ClickButton);
        bool ctrl = Input.GetKeyUp(KeyCode.LeftControl);
        bool lmb  = Input.GetMouseButtonUp(0);
        return b || ctrl || lmb;
    }

    public static Transform GetPlayerTransform()
    {
        return TButt.TBCameraRig.instance.GetTBCenter();
    }

    public static int FormatHealthToVisual(float health, float maxHealth)
    {
        // Floors inside the range and ceils at the ends: with maxHealth 1, 0.456 gives 45 and
        // 0.004 gives 1.
        return 0.01f < health && health < maxHealth
            ? Mathf.FloorToInt(100.0f * health)
            : Mathf.CeilToInt(100.0f * health);
    }
}
