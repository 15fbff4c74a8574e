/*
 * Holds a change to game state: karma, ship health amount and capacity, a count for each inventory
 * type, and crew members to add. Deltas combine through Add with a sign, and the + and - operators
 * apply it to a freshly built zero delta. A delta renders as localized text, either as one inline
 * sentence or as a vertical list of lines. The constructor gives the inventory dictionary a zero
 * for each entry of Inventory.inventoryTypeArray. Add and the inline formatter index it by those
 * types without checking for the key.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public sealed class GameStateDelta
{
    public float karma;
    public float shipHealthAmount;
    public float shipHealthCapacity;

    public Dictionary<Inventory.InventoryType, int> inventoryAmount;
    public List<GameParameters.CrewTable.CrewTableEntry> crewMembers;

    public GameStateDelta()
    {
        inventoryAmount = new Dictionary<Inventory.InventoryType, int>();
        crewMembers = new List<GameParameters.CrewTable.CrewTableEntry>();
        for (int i = 0, count = Inventory.inventoryTypeArray.Length; i < count; ++i)
        {
            var itemType = Inventory.inventoryTypeArray[i];
            inventoryAmount.Add(itemType, 0);
        }
    }

    public void AddCrewMember(GameParameters.CrewTable.CrewTableEntry crewMember)
    {
        Debug.LogWarning("Add crewMember to gamestatedelta:" + crewMember.ID);
        crewMembers.Add(crewMember);
    }

    /// <summary>
    /// Both operators return a new delta and leave their operands as they are.
    /// </summary>
    public static GameStateDelta operator +(GameStateDelta a, GameStateDelta delta)
    {
        var result = new GameStateDelta();
        result.Add(a, +1);
        result.Add(delta, +1);
        return result;
    }

    public static GameStateDelta operator -(GameStateDelta a, GameStateDelta delta)
    {
        var result = new GameStateDelta();
        result.Add(a, +1);
        result.Add(delta, -1);
        return result;
    }

    /// <summary>
    /// Adds each scalar and inventory count of delta multiplied by sign, so a sign of -1 subtracts:
    /// karma 5 plus delta karma 2 with sign -1 gives 3. Both dictionaries must hold every type in
    /// Inventory.inventoryTypeArray, or the indexer throws KeyNotFoundException.
    /// </summary>
    public void Add(GameStateDelta delta, int sign)
    {

        karma              += delta.karma              * sign;
        shipHealthAmount   += delta.shipHealthAmount   * sign;
        shipHealthCapacity += delta.shipHealthCapacity * sign;

        // Crew members are copied only for a positive sign. A negative sign leaves this list as it
        // is and removes no one.
        if (delta.crewMembers.Count > 0 && sign > 0)
        {

            for (int i = 0; i < delta.crewMembers.Count; i++)
            {
                AddCrewMember(delta.crewMembers[i]);
            }
        }

        for (int i = 0, count = Inventory.inventoryTypeArray.Length; i < count; ++i)
        {
            var itemType = Inventory.inventoryTypeArray[i];
            inventoryAmount[itemType] += delta.inventoryAmount[itemType] * sign;
        }
    }

    /// <summary>
    /// Lists health, then inventory, then crew as one sentence. invert flips the sign of the health
    /// and inventory numbers but does not affect crew entries.
    /// </summary>
    public string CreateFormattedStringDiffAsInlineList(bool invert = false, bool useUnits = true)
    {
        int s = invert ? -1 : 1;
        var tokensList = new List<string>(16);

        // ship hp
        {
            // Health is scaled by 100 and truncated toward zero, so 0.25 gives 25. Any magnitude
            // below 0.01 gives 0 and is left out.
            int hp = (int)(100 * shipHealthAmount);
            if (hp != 0)
            {
                tokensList.Add(Inventory.CreateFormattedStringDiff(Inventory.HEALTH_ICON, s * hp));
            }
        }

        // cargo stuff
        for (int i = 0, count = Inventory.inventoryTypeArray.Length; i < count; ++i)
        {
            var itemType = Inventory.inventoryTypeArray[i];
            int amount = inventoryAmount[itemType];
            if (amount != 0)
            {
                string spriteName;

                string tokenString;
                // Types that have an icon show the icon with the signed amount. Other types show
                // the signed amount followed by their localized name from
                // Inventory.inventoryLocale.
                if (Inventory.InventoryIconLookup.TryGetValue(itemType, out spriteName))
                {
                    tokenString = Inventory.CreateFormattedStringDiff(spriteName, s * amount);
                }
                else
                {
                    tokenString = Inventory.CreateFormattedStringDiff(s * amount);
                    tokenString += " " + EvbeDex.Singleton<EvbeDex.Locale>.Instance.GetString(Inventory.inventoryLocale[itemType]);
                }

                tokensList.Add(tokenString);
            }
        }

        // append crew
        for (int i = 0, count = crewMembers.Count; i < count; ++i)
            tokensList.Add(EvbeDex.Singleton<EvbeDex.Locale>.Instance.GetString("Shop/Hire/Title/" + crewMembers[i].ID));

        // gather tokens
        var sb = new StringBuilder();
        // Joins tokens A, B, C into "A, B and C", with "and" localized. Two tokens give "A and B",
        // one gives just A, and none gives an empty string.
        for (int i = 0, count = tokensList.Count; i < count; ++i)
        {
            if (i == 0)
            {
                sb.Append(tokensList[i]);
            }
            else if (i == count - 1)
            {
                sb.AppendFormat(" {0} {1}", EvbeDex.Singleton<EvbeDex.Locale>.Instance.GetString("Inventory/and"), tokensList[i]);
            }
            else
            {
                sb.AppendFormat(", {0}", tokensList[i]);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Writes one line for each nonzero entry, health first, then the types in
    /// Inventory.cargoTypeArray. It never inverts signs, skips cargo types without an icon, and
    /// leaves out karma and crew.
    /// </summary>
    public string CreateFormattedStringAsVerticalList()
    {
        var sb = new StringBuilder();

        // ship hp
        {
            int hp = (int)(100 * shipHealthAmount);
            if (hp != 0)
            {
                sb.AppendLine(Inventory.CreateFormattedStringWithSpace(Inventory.HEALTH_ICON, hp));
            }
        }

        // cargo stuff
        for (int i = 0, count = Inventory.cargoTypeArray.Length; i < count; ++i)
        {
            var cargoType = Inventory.cargoTypeArray[i];
            int amount = inventoryAmount[(Inventory.InventoryType)cargoType];

            string spriteName;
            if (amount != 0 && Inventory.InventoryIconLookup.TryGetValue((Inventory.InventoryType)cargoType, out spriteName))
            {
                sb.AppendLine(Inventory.CreateFormattedStringWithSpace(spriteName, amount));
            }
        }

        return sb.ToString();
    }
}
