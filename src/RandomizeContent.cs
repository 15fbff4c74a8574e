/*
 * Fills several GUI panels with randomly chosen content once per second. Update activates the
 * encounter GUI on its first frame, then on each refresh updates the hire-crew popup, the
 * encounter GUI, the shop item popup and the ship select stats. The encounter refresh picks a
 * title, text, button layout, loot and equippables. The inspector toggles fix some of these
 * choices when randomizeEncounterGui is off. Loot types, button icons and equippable ids rotate
 * through counters kept across refreshes, so successive refreshes show different entries.
 */
using UnityEngine;

public class RandomizeContent : MonoBehaviour {

    /// <summary>
    /// Time.time after which the next refresh runs; each refresh moves it one second ahead.
    /// </summary>
    float nextTime = 0f;
    public InspectShopItemPopup hireCrewPopup;
    public EncounterGUI encounterGUI;
    public InspectShopItemPopup inspectShopItem;
    public GuiManagementView guiManagementView;
    public ShipSelectStatsGUI shipSelectStatsGUI;

    bool isInitialized = false;

    [Header("Encounter GUI settings")]
    public bool randomizeEncounterGui = true;
    public bool showLoot = false;
    public bool show1Eq = false;
    public bool show2Eq = false;
    public bool showBottomBtn = false;
    public bool showSideBtns = false;

    /// <summary>
    /// Rotates 0 to 5 across loot entries and refreshes: 0 is health, 1 is crew, and 2 to 5 are
    /// cast to CargoType.
    /// </summary>
    int cargoCounter = 0;
    /// <summary>
    /// Last icon index handed out by GetButtonIcon.
    /// </summary>
    int btnCounter = 0;

    /// <summary>
    /// Chooses cannon (0) or voodoo (1) equippables; cannonCounter and voodooCounter index into
    /// cannonIds and voodooIds.
    /// </summary>
    int eqCounter = 0;
    int cannonCounter = 0;
    int voodooCounter = 0;

    int[] cannonIds = new int[] { 1, 2, 7, 8, 9, 12, 13, 14, 15, 16 };
    int[] voodooIds = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 };

    void Update()
    {
        if (!isInitialized)
        {
            isInitialized = true;
            // Activated once, on the first Update, before any refresh fills it.
            encounterGUI.gameObject.SetActive(true);
        }

        if (Time.time > nextTime)
        {
            // Counts from the current time, so a slow frame pushes later refreshes back instead of
            // catching up.
            nextTime = Time.time + 1;

            UpdateHireCrewTooltip();
            UpdateEncounterUI();
            UpdateInspectShopItem();
            UpdateShipSelectUI();
        }
    }

    string GetRandom(string[] r)
    {
        // Random.Range with ints excludes the maximum, so any index of r can come out; r must not
        // be empty.
        return r[Random.Range(0, r.Length)];
    }

    void UpdateHireCrewTooltip()
    {
        string[] names = new string[] { "Jayne Payne", "Alberto, the captain of M/S Black Unicorn of the seven seas" };
        string[] type = new string[] { "Runner", "A really really long title so we can test line breaks... won't probably ever happen though" };
        string[] priceTag = new string[] { "400", "40.000" };
        string[] ra = new string[11];
        // Builds the locale keys Fact1 to Fact11.
        for (int i = 1; i <= 11; i++)
            ra[i - 1] = "Shop/Hire/RandomFacts/Fact" + i;

        hireCrewPopup.SetName(GetRandom(names));
        hireCrewPopup.SetType(GetRandom(type));
        hireCrewPopup.SetButtonText(GetRandom(priceTag));
        // The button is enabled in about 80% of refreshes.
        hireCrewPopup.SetButtonEnabled(Random.value < 0.8f);

        EvbeDex.Locale locale = EvbeDex.Locale.Instance;
        string facts = string.Empty;
        // The three facts are picked independently, so a fact can repeat; each one is followed by
        // a space.
        for (int i = 0; i < 3; i++)
        {
            string key = GetRandom(ra);
            string fact = locale.GetString(key);
            facts += fact + " ";
        }
        hireCrewPopup.SetInfoText(facts);
    }

    void UpdateEncounterUI()
    {
        string[] titles = new string[] { "WWWW\nWWWW", "A single line title", "Multi line\ntitle", "000000000000\n000000000000" };
        string[] texts = new string[] {
            "OOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO\nOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO\nOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO\nOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO\nOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO\nOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO\nOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO\nOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO\nOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO\nOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO",
            "Here is a short descritption <sprite name=\"UIGoldIcon\"> <sprite name=\"UICannonIcon\">that will line break", 
            "Your dev teams need a modern version control solution that evolves with your industry \u00AD— one that supports Continuous Delivery best practices, enhances the collaborative spirit embraced by DevOps initiatives, and offers flexible workflows that increase developer productivity. All of this as you're confronted with increasingly stringent security and compliance requirements and unprecedented amounts of data. You know why you need version control, now you just need to find one that won't slow you down as you speed toward the future.",
        };

        encounterGUI.ResetLayout()
            .SetTitle(GetRandom(titles))
            .SetText(GetRandom(texts));


        float probability = Random.value;

        // Maps the button toggles onto the thresholds below: both on gives 1 (three buttons), side
        // only gives 0.5 (left and right), bottom only gives 0 (one bottom button).
        if (!randomizeEncounterGui && (showBottomBtn || showSideBtns))
        {
            if (showSideBtns)
                probability = showBottomBtn ? 1f : 0.5f;
            else
                probability = 0f;
        }            
        
        // The battle-won header appears in about half of the refreshes, whatever the toggles say.
        if (Random.value < 0.5f)
        {            
            encounterGUI.ShowBattleWonHeader();
        }

        if (probability < 0.3f)
        {
            encounterGUI.SetButtonData(EncounterGUI.ButtonLocation.Bottom, GetButtonIcon(), "Button 0 <sprite name=\"UIGoldIcon\">", true, () => { Debug.Log("Clicked bottom button in single button layout"); });            
        }
        else if (probability < 0.6f)
        {
            encounterGUI.SetButtonData(EncounterGUI.ButtonLocation.Left, GetButtonIcon(), "Button 1", true, null);
            encounterGUI.SetButtonData(EncounterGUI.ButtonLocation.Right, GetButtonIcon(), "Button 2", true, null);
        }
        else
        {
            encounterGUI.SetButtonData(EncounterGUI.ButtonLocation.Bottom, GetButtonIcon(), "Text1", true, () => { Debug.Log("Clicked bottom button in a three button layout"); });
            encounterGUI.SetButtonData(EncounterGUI.ButtonLocation.Left, GetButtonIcon(), "Text2", true, null);
            // In the three-button layout the right button is enabled only about 30% of the time.
            encounterGUI.SetButtonData(EncounterGUI.ButtonLocation.Right, GetButtonIcon(), "Text3", Random.value < 0.3f, null);
        }


        // Figure how many items of loot to show

        bool showLoot = randomizeEncounterGui ? Random.value < 0.5f : this.showLoot;
        // The local showLoot shadows the field; with randomizeEncounterGui on, loot appears about
        // half the time.
        if (showLoot)
        {
            // Crate/coffin counts can be 1-5
            int totalLootCounts = UnityEngine.Random.Range(1, 6);
            // With two or more items this lies in 1 to total-1, so the first item is always
            // positive and the last is always negative. Example: total 4 with index 2 gives +, +,
            // -, -.
            int typeOfFirstLootIndex = UnityEngine.Random.Range(1, totalLootCounts);

            for (int i = 0; i < totalLootCounts; i++)
            {
                // A rounded amount from 0 to 100.
                int lootAmount = Mathf.RoundToInt(UnityEngine.Random.value * 100);

                // The first time we pass typeOfFirstLootIndex, second index and so on will be of opposite type
                if (i >= typeOfFirstLootIndex)
                    lootAmount = -lootAmount;


                // cargoCounter persists across refreshes, so the next refresh carries on from
                // where this one stopped. Example: after health, crew and two cargo entries, the
                // next refresh starts at cargo value 4.
                if (cargoCounter == 0)
                {
                    encounterGUI.AddLootHealth(lootAmount);
                }
                else if (cargoCounter == 1)
                {
                    encounterGUI.AddLootCrew(lootAmount);
                }
                else
                {
                    // Values 2 to 5 are cast directly, so CargoType needs those values.
                    encounterGUI.AddLoot((Inventory.CargoType)cargoCounter, lootAmount);
                }

                cargoCounter++;

                // Wraps after 5, so the six loot kinds repeat in order.
                if (cargoCounter > 5)
                    cargoCounter = 0;
            }
        }        

        // Figure how many equippables to show

        int numberOfEqs;

        // Random.Range(0, 3) gives 0, 1 or 2; show2Eq takes precedence over show1Eq.
        if (randomizeEncounterGui)        
            numberOfEqs = Random.Range(0, 3);        
        else        
            numberOfEqs = show2Eq ? 2 : show1Eq ? 1 : 0;        

        for (int i = 0; i < numberOfEqs; i++)
        {
            string placeholderText = "000000000000";

            if (eqCounter == 0)
            {
                // The id is cast to CannonType and then to InventoryType.
                encounterGUI.AddEquippable((Inventory.InventoryType)(Inventory.CannonType)cannonIds[cannonCounter], placeholderText);
            }

            if (eqCounter == 1)
            {
                encounterGUI.AddEquippable((Inventory.InventoryType)(Inventory.VoodooType)voodooIds[voodooCounter], placeholderText);
            }

            if (eqCounter == 2)
            {
                encounterGUI.AddEquippableCrewMember(placeholderText);
            }

            UpdateEqCounters();
        }
    }

    EncounterGUI.ButtonIcon GetButtonIcon()
    {
        // The counter goes up before it is returned, so the first call gives 1 and values cycle 1
        // to 11. After 11 the next call gives 1 again, and 0 never comes out.
        btnCounter++;
        if (btnCounter > 11)
            btnCounter = 1;
        return (EncounterGUI.ButtonIcon)btnCounter;
    }

    void UpdateEqCounters()
    {        
        // The checks run in sequence within one call. When the cannon ids run out, eqCounter
        // becomes 1 and the voodoo block then runs in the same call, also advancing voodooCounter.
        // When the voodoo ids run out, eqCounter becomes 2 and is set back to 0 before returning.
        if (eqCounter == 0)
        {
            cannonCounter++;
            if (cannonCounter >= cannonIds.Length)
            {                
                cannonCounter = 0;
                eqCounter++;
            }
        }

        if (eqCounter == 1)
        {
            voodooCounter++;
            if (voodooCounter >= voodooIds.Length)
            {
                voodooCounter = 0;
                eqCounter++;
            }
        }

        if (eqCounter == 2)
        {            
            eqCounter = 0;
        }
    }

    void UpdateInspectShopItem()
    {
        string[] names = new string[] { "Shop Item", "Loooooonger line! Really really long", "Line with a\nline break" };
        string[] texts = new string[] { "Short text", "A really really long text so we can test line breaks... Sha la la la la.", "Helix Core leverages the versioning engine that Perforce customers rely on for lightning-fast, file-level asset management. Helix Core securely manages all digital content—even large files—in a single repository, and delivers files quickly to large, distributed teams." };
        string[] priceTag = new string[] { "400", "40.000" };

        inspectShopItem.SetName(GetRandom(names));
        inspectShopItem.SetInfoText(GetRandom(texts));
        inspectShopItem.SetButtonText(GetRandom(priceTag));
        // The button is enabled in about 70% of refreshes.
        inspectShopItem.SetButtonEnabled(Random.value < 0.7f);
    }

    void UpdateManagementView()
    {        
    }

    void UpdateShipSelectUI()
    {
        string[] names = new string[] { "Shop Item", "Loooooonger line! Really really long", "Line with a\nline break" };
        string[] texts = new string[] { "Short text", "A really really long text so we can test line breaks... Sha la la la la.", "Helix Core leverages the versioning engine that Perforce customers rely on for lightning-fast, file-level asset management. Helix Core securely manages all digital content—even large files—in a single repository, and delivers files quickly to large, distributed teams." };

        string[] perks = new string[] { "Likes to take a bath", "Nobody likes you! Your captain is alone" };
        string[] unlockers = new string[] { "(110/500) Murder all civilians onboard a civilian trading vessel", "Some other text" };

        // Starts from Reset() and chains the setters; the two SetIsUnlocked flags are drawn
        // independently at 50% each.
        shipSelectStatsGUI.Reset()
            .SetTitle(GetRandom(names))
            .SetDescription(GetRandom(texts))
            .SetPerksText(GetRandom(perks))
            .SetPrice(123456)
            .SetIsUnlocked(Random.value <= 0.5f, Random.value <= 0.5f);

        // One to three unlock lines, each chosen independently, so the same line can repeat.
        int amount = Random.Range(1, 4);

        for (int i = 0; i < amount; i++)
        {
            shipSelectStatsGUI.AddUnlockPredicate(GetRandom(unlockers), Random.value < 0.5f);
        }
    }    
}
