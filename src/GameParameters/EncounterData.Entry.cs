/*
 * Holds one encounter's settings as public fields: its id and activation flags, type, weight,
 * faction and map, display text, three choices each made of text, button location, icon and
 * sub-encounter number, and loot gained and lost.
 */
using UnityEngine;

namespace GameParameters
{
  public partial class EncounterData
  {
    public class EncounterDataEntry
    {
      public int id = 0;
      /// <summary>
      /// Activation is kept separately for debug and release builds, and both flags start false.
      /// </summary>
      public bool isActiveDebug;
      public bool isActiveRelease;
      public string encounterDescription = "";
      /// <summary>
      /// Enum fields start at their MAX_ member, so an entry that is never assigned keeps that
      /// end-of-range value instead of a real type.
      /// </summary>
      public EncounterType encounterType = EncounterType.MAX_ENCOUNTER_TYPES;
      /// <summary>
      /// Weight starts at 1 rather than 0.
      /// </summary>
      public int weight = 1;
      public bool isPOI = false;
      public EncounterFaction encounterFaction = EncounterFaction.MAX_ENCOUNTER_FACTIONS;
      public TetraMapType mapType = TetraMapType.MAX_MAP_TYPES;

      // general
      public string narrativeEntry = ""; // narrative text
      public string title = "";
      public string choiceText = "";

      // Choice 1
      public string choiceText1 = "";
      public EncounterGUI.ButtonLocation choiceLocation1 = EncounterGUI.ButtonLocation.MAX_BUTTON_LOCATIONS;
      public EncounterGUI.ButtonIcon choiceIcon1 = EncounterGUI.ButtonIcon.MAX_BUTTON_ICONS;
      /// <summary>
      /// Sub-encounter numbers start at 0, the same value that id starts at.
      /// </summary>
      public int choiceSubEncounter1 = 0;

      // Choice 2
      public string choiceText2 = "";
      public EncounterGUI.ButtonLocation choiceLocation2 = EncounterGUI.ButtonLocation.MAX_BUTTON_LOCATIONS;
      public EncounterGUI.ButtonIcon choiceIcon2 = EncounterGUI.ButtonIcon.MAX_BUTTON_ICONS;
      public int choiceSubEncounter2 = 0;


      // Choice 3
      public string choiceText3 = "";
      public EncounterGUI.ButtonLocation choiceLocation3 = EncounterGUI.ButtonLocation.MAX_BUTTON_LOCATIONS;
      public EncounterGUI.ButtonIcon choiceIcon3 = EncounterGUI.ButtonIcon.MAX_BUTTON_ICONS;
      public int choiceSubEncounter3 = 0;


      // Loot
      public LootTable.LootTableEntry lootGain;
      public LootTable.LootTableEntry lootLose;
    }
  }
}
