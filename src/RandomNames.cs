/*
 * Builds display names for encounter ships and captains by picking random entries from fixed
 * per-faction string lists with a caller-supplied TetraMath.Random. A ship name comes from one
 * faction list, while a captain name joins a gender- and faction-chosen first name, a space and a
 * faction title. Civilian and Navy captains share first-name lists but draw titles from separate
 * lists, and pirates have their own names and titles. Each pick is trimmed, and a faction outside
 * the three handled cases logs an error and yields an empty string.
 */
using System;
using UnityEngine;


public static class RandomNames {

    /// <summary>
    /// Only Female is tested in GetCaptainName; any other value, Male included, selects a male
    /// first-name list.
    /// </summary>
    public enum CaptainGender {
        Female,
        Male,
    }

    /// <summary>
    /// Trimming strips the trailing spaces some titles carry, such as "the Conqueror ", so callers
    /// get clean text. A faction not matched by a case falls through to the error log and returns
    /// string.Empty rather than throwing.
    /// </summary>
    public static string GetShipName(TetraMath.Random rng, EncounterFaction faction) {
        switch (faction) {
            case EncounterFaction.Civilian: return rng.Rand().PickRandom(civilianShipTitles).Trim();
            case EncounterFaction.Navy: return rng.Rand().PickRandom(navyShipTitles).Trim();
            case EncounterFaction.Pirate: return rng.Rand().PickRandom(pirateShipTitles).Trim();
        }
        Debug.LogErrorFormat("[RandomNames::GetShipName] Couldn't find a valid shipname for faction '{0}'", faction);
        return string.Empty;
    }

    /// <summary>
    /// The result is first name, one space, then title: a Female Navy captain drawing Ellen and the
    /// Wise becomes "Ellen the Wise". Each part is trimmed before joining, so a padded title like
    /// "the Flatulent " cannot add a double or trailing space.
    /// </summary>
    public static string GetCaptainName(TetraMath.Random rng, CaptainGender gender, EncounterFaction faction) {
        switch (faction) {
            case EncounterFaction.Civilian:
                return rng.PickRandom(gender == CaptainGender.Female ? civilianAndNavyFemaleCaptainNames : civilianAndNavyMaleCaptainNames).Trim() 
                    + " " + rng.PickRandom(civilianCaptainTitles).Trim();
            case EncounterFaction.Navy:
                return rng.PickRandom(gender == CaptainGender.Female ? civilianAndNavyFemaleCaptainNames : civilianAndNavyMaleCaptainNames).Trim() 
                    + " " + rng.PickRandom(navyCaptainTitles).Trim();
            case EncounterFaction.Pirate:
                return rng.PickRandom(gender == CaptainGender.Female ? pirateFemaleCaptainNames : pirateMaleCaptainNames).Trim() 
                    + " " + rng.PickRandom(pirateCaptainTitles).Trim();
        }
        Debug.LogErrorFormat("[RandomNames::GetCaptainName] Couldn't find a valid captain name for '{0}' '{1}'", gender, faction);
        return string.Empty;
    }

    /// <summary>
    /// First names for Civilian and Navy captains, chosen whenever gender is not Female.
    /// </summary>
    public static string[] civilianAndNavyMaleCaptainNames = new string[] {
        // English
        "Jeffrey", "Harold", "Edward", "Charles", "Patrick",
        "Daniel", "Jonathan", "Samuel", "Gregor", "Steven", "Rikard",
        "William", "Martin", "Idris", "Michael", "Herman",
        "Eric", "Geoffrey", "Barnaby", "Kristoffer", "Felix", "Dennis", };

    public static string[] civilianAndNavyFemaleCaptainNames = new string[] {
        // English
        "Ellen", "Harriet", "Joanna", "Augusta", "Claire", "Anna",
        "Lucy", "Henrietta", "Alice", "Katya", "Jana", "Paulina",
        "Mina", "Sophia", "Connie", "Jessica", "Sara", "Serena",
        "Venus", "Ida", "Britt-Marie", };

    /// <summary>
    /// Male pirate first names; pirate captains never draw from the Civilian and Navy name lists.
    /// </summary>
    public static string[] pirateMaleCaptainNames = new string[] {
        // English
        "Og", "Brutus", "Clint", "Kling", "Pete", "Tom", "Silus",
        "Jack", "Markus", "Tommy", "Rick", "Bill", "Balthazar",
        "Roger", "Ragnar", "Chuck", "Sanjit", "Murdoch", "Harvey",
        "Marley", "Basil", "Lucifer", };

    public static string[] pirateFemaleCaptainNames = new string[] {
        // English
       "Maria", "Valeria", "Amelia", "Gilly", "Lucinda", "Kiera",
        "Marsha", "Portia", "Ayida", "Ji Sun", "Marjorie",
        "Marinette", "Brigitte", "Denise", "Erzulie", "Jean",
        "Tove", "Malin", "Fanny", "Felicia", };

    /// <summary>
    /// Pirate titles follow the first name after a space, so each reads as a suffix, and a
    /// multi-word entry such as Two Tooth is used whole.
    /// </summary>
    public static string[] pirateCaptainTitles = new string[] {
        // English
        "the Fierce", "the Cruel", "Two Tooth",
        "La Fitte", "One Tooth", "the Flatulent ", "the Rowdy", "the Bawdy",
        "the Toothless", "the Trustworthy",
        "the Slightly Less Trustworthy", "the Totally Untrustworthy",
        "the Knife", "One Leg", "the Angry", "the Mad",
        "the Salad Dodger", "the Foul", "the Vile",
        "the Civilized", "the Unwashed", "the Very Unwashed",
        "the Unholy", "the Saucy",
        "Le Fey", "the Mute", "the Brute", "the Brit",
        "the Terrible", "the Brave",  "the Not-So Brave",
        "the Cut-throat", };

    /// <summary>
    /// Navy titles are read separately from civilian ones, so a title present in both lists, like
    /// "the Wise", can appear for either faction.
    /// </summary>
    public static string[] navyCaptainTitles = new string[] {
        // English
        "Von Shippenschtein", "af Etcetera", "the Wise", "the Noble",
        "the Posh", "Von Posh", "Von Bigwig",
        "the Fair", "Van Milligan", "the Unfair", "the Weak", "the Cowardly",
        "the Tired", "the Toothy", "the Nosy", "of Orange",
        "the Unkind", "the Fussy",
        "the Pious", "the Snooty", "the Old", "the Ancient",
        "the Rich", "the Tiresome", "the Boring" };


    /// <summary>
    /// Civilian titles mix "the" suffixes with place suffixes beginning "Of", kept capitalised as
    /// written.
    /// </summary>
    public static string[] civilianCaptainTitles = new string[] {
        // English
        "the Trustworthy", "the Gentle", "the Kind", "the Hardy",
        "Of the South", "Of Western Fort", "Of Eastern Port", "Of Southern Bay",
        "Of Northern Stock", "the Sweet", "the Jolly", "the Foolish", "the Nave",
        "the Unfortunate", "the Slippery", "the Merry",
        "the Happy", "the Beautiful", "the Handsome", "the Lucky", "the Clever","the Wise" };

    /// <summary>
    /// Ship titles already begin with "the", and GetShipName returns them unchanged apart from
    /// trimming.
    /// </summary>
    public static string[] pirateShipTitles = new string[] {
        // English
        "the Unsinkable II", "the Lusty Manatee",
        "the Sea Cannibal", "the Siren’s Whail", "the Scallywag",
        "the Rolling Thunder", "the Scurvy Seadog", "the Ugly Monkey",
        "the Noble Minnow", "the Howling Tide", "the Mangy Shark",
        "the Golden Barnacle", "the Rancid Dragon", "the Moody Parrot",
        "the Grumpy Mermaid", "the Black Cowl",
        "the Deadly Donkey", "the Hungry Bear", "the Black Serpent",
        "the Wiggly Eel", "the Sad Old Seal", "the Mournful Monkey",
        "the Jolly Oyster",
        "the Noble Salmon", "the Foamy Mandible", "the Flirty Turtle",
        "the Angry Dagger", "the Bloody Cutlass", "the Red Wolf",
        "the Grey Bird", "the Nasty Wind",
        "the Flying Jewel", "the Red Curse", "the Damned Rose" };

    public static string[] navyShipTitles = new string[] {
        // English
        "the Eagle", "the White Dove", "the Shark",
        "the Conqueror ", "the Noble Dawn", "the Queen’s Sovereign",
        "the HMS Revenge", "the Royal Jewel",  "the Gallant Ram",
        "the Noble Lamb", "the Mary Rose",  "the Golden Greyhound",
        "the Bear", "the HMS Daisy",  "the HMS Defiance",  "the HMS Swift",
        "the Golden Hawk",  "the Shining Example", "the Dainty Dog",
        "the Elegant Elk", "the Gentle Parakeet",
        "the Righteous Sword", "the Holy Cow",  "the HMS Hope",  "the Mary Moon" };

    public static string[] civilianShipTitles = new string[] {
        // English
        "the Beagle", "the Mule", "the White Rose", "the White Rabbit",
        "the Red Rabbit", "the Sea Pony", "the Lady Laura", "the Magnificent Sally",
        "the Mustang Sally", "the Gorgeous George",
        "the Minnow", "the Knotty Buoy", "the Buoys Of Summer", "the Miss Fortune",
        "the Vitamin Sea", "the Codfather", "the Marlin Monroe",
        "the Pier Pressure",   "the River Bass", "the Little Dipper" };

    // ReSharper disable once InconsistentNaming
    public enum TextNameTags {
        /// <summary>
        /// Invalid is the first member, so it is the enum's default value 0.
        /// </summary>
        Invalid,
        EncounterCaptainNameFemale,
        EncounterCaptainNameMale,
        EncounterShipName,
        EncounterShipType,
    }
}
