/*
 * Maps a crew id string to one of five inspector-assigned poster sprites, building the dictionary
 * on the first GetSprite call and throwing when no sprite comes back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrewPosterSprites : MonoBehaviour
{
    public Sprite carpenter;
    public Sprite powderMonkey;
    public Sprite runner;
    public Sprite fatGuy;
    public Sprite fighter;

    Dictionary<string, Sprite> lookup;

    public Sprite GetSprite(string crewId)
    {
        if (null == lookup)
        {
            lookup = new Dictionary<string, Sprite>();
            lookup["powderMonkey"] = powderMonkey;
            lookup["carpenter"] = carpenter;
            lookup["fatGuy"] = fatGuy;
            lookup["runner"] = runner;
            // The key is "swordFighter" while the field is fighter, so callers must pass that
            // exact id.
            lookup["swordFighter"] = fighter;
        }

        Sprite sprite;
        lookup.TryGetValue(crewId, out sprite);
        // TryGetValue leaves sprite null for an unknown id, so both a missing key and an
        // unassigned slot end here.
        if (null == sprite)
        {
            throw new Exception("Error finding poster for " + crewId);
        }
        return sprite;
    }

}
