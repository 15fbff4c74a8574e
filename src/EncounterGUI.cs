/*
 * Drives a single encounter dialog with a title, description text, up to three buttons, a row of
 * loot boxes and a list of equippables. Callers clear it with ResetLayout, chain the setters (each
 * returns the instance), then call Show. Each button, loot or equippable call reruns
 * AdjustBottomMargin. That method builds a string key from whether loot is present, how many
 * equippables are present and whether the bottom button is visible. It looks the key up in a table
 * of filler heights, which sizes the bottom area and places the bottom button. Start caches the
 * child components these calls index into and hides the dialog, so it has to run before any
 * content is set.
 */
using System;
using System.Collections.Generic;
using EvbeDex;
using TetraUi;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EncounterGUI : SingleInstanceBehavior<EncounterGUI>
{
    // The enum values must match the order of the buttons in the prefab.
    public enum ButtonLocation
    {
        Bottom,
        Left,
        Right,
        /// <summary>
        /// Count entry equal to 3, the length of buttonCallbacks and of the per-button arrays built
        /// in Start; it is not a real location.
        /// </summary>
        MAX_BUTTON_LOCATIONS
    }

    // The enum values must match the index in the icons array.
    public enum ButtonIcon
    {
        Invalid,
        Ok,
        Close,
        Ignore,
        Attack,
        Loot,
        TradeAccept,
        TradeDecline,
        Talk,
        GiveIn,
        GiveInDisabled,
        TradeAcceptDisabled,
        /// <summary>
        /// Count entry, not an icon.
        /// </summary>
        MAX_BUTTON_ICONS
    }

    /// <summary>
    /// Holds one callback per ButtonLocation, indexed by its integer value; ResetLayout sets them
    /// all back to null.
    /// </summary>
    private Action[] buttonCallbacks = new Action[3];

    public GuiIconsLookupTable icons;

    public GameObject regularHeader;
    public GameObject battleWonHeader;
    public GameObject glow;

    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descriptionText;
    public GameObject[] boxes;
    public GameObject[] equippables;

    public GameObject buttonLeft;
    public GameObject buttonRight;
    public GameObject buttonBottom;

    public UnityEngine.UI.LayoutElement bottomResizeHandler;

    private Image[] buttonImages;
    private TextMeshProUGUI[] buttonTextFields;
    private Image[] lootBackgrounds;
    private Image[] lootImages;
    private TextMeshProUGUI[] lootTextFields;
    private Image[] equippableImages;
    private TextMeshProUGUI[] equippableTexts;
    private Vector3[] equippableOriginalPositions; // Used to offset the equippables when no lootboxes are present
    private bool bottomButtonVisible;

    // Variables that keep track of adaptive layout pass
    private GameObject[] buttonHolders;
    private GuiButton[] buttons;
    /// <summary>
    /// Number of loot boxes filled since the last ResetLayout, which is also the slot the next
    /// AddLoot writes to.
    /// </summary>
    private int numLootBoxes;
    private int numEquippables;
    private float distanceBetweenBoxes;
    private float boxY;
    private float boxX;

    [Header("Debug values (read only)")] [SerializeField]
    private float filler;

    [SerializeField] private string layoutKey;

    /// <summary>
    /// Maps layout keys (loot part + equippable part + bottom-button part) to the minimum height of
    /// the bottom area; Start fills it.
    /// </summary>
    private Dictionary<string, float> bottomFillerLookup;
    private string keyHasLoot = "hasLoot";
    private string keyNoLoot = "noLoot";
    private string keyNoEq = "noEquippables";
    private string key1Eq = "1Equippable";
    private string key2Eq = "2Equippables";
    private string keyHasBottomBtn = "hasBottomButton";
    private string keyNoBottomBtn = "noBottomButton";

    /// <summary>
    /// Shift applied upward to equippables when there is no loot row; it is also subtracted from
    /// the matching filler heights.
    /// </summary>
    private float equippableOffsetIfNoLoot = 90;

    public EncounterGUI ResetLayout()
    {
        // Cleared here because only SetButtonData for the Bottom location sets it to true again.
        bottomButtonVisible = false;
        for (int i = 0; i < buttonHolders.Length; i++)
        {
            buttonHolders[i].SetActive(false);
        }

        for (int i = 0; i < this.buttonCallbacks.Length; i++)
        {
            this.buttonCallbacks[i] = null;
        }

        // The counters go back to zero so the next AddLoot and AddEquippable write into slot 0
        // again.
        this.numLootBoxes = 0;
        for (int i = 0; i < this.boxes.Length; i++)
        {
            this.boxes[i].SetActive(false);
        }

        this.numEquippables = 0;
        for (int i = 0; i < this.equippables.Length; i++)
        {
            this.equippables[i].SetActive(false);
        }

        this.regularHeader.SetActive(true);
        this.battleWonHeader.SetActive(false);
        this.glow.SetActive(false);

        return this;
    }

    public EncounterGUI ShowBattleWonHeader()
    {
        this.regularHeader.SetActive(false);
        this.battleWonHeader.SetActive(true);
        glow.SetActive(true);

        return this;
    }

    public EncounterGUI SetTitle(string str)
    {
        this.titleText.text = str;
        return this;
    }

    public EncounterGUI SetText(string str)
    {
        this.descriptionText.text = str;
        return this;
    }

    public EncounterGUI SetButtonData(ButtonLocation buttonLocation, ButtonIcon icon, string text, bool isEnabled, Action callback)
    {
        int iLocation = (int) buttonLocation;

        // Follows only the location of this call, so a later call for Left or Right sets it back
        // to false.
        bottomButtonVisible = buttonLocation == ButtonLocation.Bottom;

        buttonImages[iLocation].sprite = this.icons.GetButtonSprite(icon);
        buttonTextFields[iLocation].text = text;
        // The callback is stored by location index and run by OnButtonClicked when the matching
        // GuiButton fires.
        this.buttonCallbacks[iLocation] = callback;

        buttonHolders[iLocation].SetActive(true);
        if (isEnabled)
            buttons[iLocation].Enable();
        else
            buttons[iLocation].Disable();

        AdjustBottomMargin();

        return this;
    }

    public EncounterGUI AddLoot(Inventory.CargoType icon, int value)
    {
        return AddLoot(icons.GetSpriteFromInventoryEnum((Inventory.InventoryType) icon), value);
    }

    public EncounterGUI AddLootHealth(int value)
    {
        return AddLoot(icons.itemHealth, value);
    }
    
    public EncounterGUI AddLootCrew(int value)
    {
        return AddLoot(icons.itemCrewMember, value);
    }

    /// <summary>
    /// Fills the next free box, so callers must add no more than boxes.Length entries between
    /// ResetLayout calls.
    /// </summary>
    private EncounterGUI AddLoot(Sprite iconSprite, int value)
    {
        int newCount = numLootBoxes + 1;
        // Zero is not positive, so a value of 0 gets the red background.
        Sprite background = value > 0 ? icons.lootBackgroundGreen : icons.lootBackgroundRed;

        boxes[numLootBoxes].SetActive(true);
        lootBackgrounds[numLootBoxes].sprite = background;
        lootImages[numLootBoxes].sprite = iconSprite;
        // The format has positive;negative;zero sections: 5 becomes "+5", -3 becomes "-3" and 0
        // becomes "-".
        lootTextFields[numLootBoxes].text = value.ToString("+#;-#;-");
        numLootBoxes = newCount;

        // Boxes are re-centred after each addition, because the row width depends on the new
        // count.
        AdjustLootboxesX();
        AdjustBottomMargin();

        return this;
    }

    public EncounterGUI AddEquippable(Inventory.InventoryType icon, string text)
    {
        return AddEquippable(icons.GetSpriteFromInventoryEnum(icon), text);
    }

    public EncounterGUI AddEquippableCrewMember(string text)
    {
        return AddEquippable(icons.itemCrewMember, text);
    }

    /// <summary>
    /// Fills the next free equippable slot, so no more than equippables.Length entries can be added
    /// between ResetLayout calls.
    /// </summary>
    private EncounterGUI AddEquippable(Sprite iconSprite, string text)
    {
        int newCount = numEquippables + 1;

        equippables[numEquippables].SetActive(true);
        equippableTexts[numEquippables].text = text;
        equippableImages[numEquippables].sprite = iconSprite;
        numEquippables = newCount;

        AdjustBottomMargin();

        return this;
    }

    public void Show()
    {
        GetComponent<GuiController>().Show();
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        GetComponent<GuiController>().Hide();
    }

    void Start()
    {
        distanceBetweenBoxes = boxes[1].transform.localPosition.x - boxes[0].transform.localPosition.x;
        boxX = boxes[0].transform.localPosition.x;
        boxY = boxes[0].transform.localPosition.y;
        // Three buttons, matching the ButtonLocation count.
        int numButtons = 3;

        this.buttonImages = new Image[numButtons];
        this.buttonTextFields = new TextMeshProUGUI[numButtons];

        // Ordered Bottom, Left, Right so that index i matches ButtonLocation value i in every
        // per-button array.
        buttonHolders = new[] {buttonBottom, buttonLeft, buttonRight};
        buttons = new[] {
            Find.ComponentOnChild<GuiButton>(this,buttonBottom, "Button"),
            Find.ComponentOnChild<GuiButton>(this,buttonLeft, "Button"),
            Find.ComponentOnChild<GuiButton>(this, buttonRight, "Button" )};
        for (int i = 0; i < numButtons; i++)
        {
            this.buttonImages[i] = Find.ComponentOnChild<Image>(this,buttonHolders[i].gameObject, "Button/ButtonIcon");
            this.buttonTextFields[i] = Find.ComponentOnChild<TextMeshProUGUI>(this,buttonHolders[i].gameObject, "Description/Text");
            // The index is copied for each pass because a for loop variable is shared across
            // iterations; capturing i directly would make every handler see 3.
            int buttonId = i;
            buttons[i].OnButtonClicked += () => OnButtonClicked(buttonId);
        }

        int lootlen = this.boxes.Length;

        this.lootBackgrounds = new Image[lootlen];
        this.lootImages = new Image[lootlen];
        this.lootTextFields = new TextMeshProUGUI[lootlen];

        for (int i = 0; i < lootlen; i++)
        {
            // The box's own Image is the background; its child Icon holds the item sprite.
            this.lootBackgrounds[i] = Find.ComponentOnGameObject<Image>(this, this.boxes[i]);
            this.lootImages[i] = Find.ComponentOnChild<Image>(this, this.boxes[i], "Icon");
            this.lootTextFields[i] = Find.ComponentOnChild<TextMeshProUGUI>(this, this.boxes[i], "Text");
        }

        int equippablesLen = this.equippables.Length;

        this.equippableImages = new Image[equippablesLen];
        this.equippableTexts = new TextMeshProUGUI[equippablesLen];
        this.equippableOriginalPositions = new Vector3[equippablesLen];
        
        for (int i = 0; i < equippablesLen; i++)
        {
            this.equippableImages[i] = Find.ComponentOnChild<Image>(this, this.equippables[i], "Image");
            this.equippableTexts[i] = Find.ComponentOnChild<TextMeshProUGUI>(this, this.equippables[i], "Text");
            // Start positions are kept so AdjustBottomMargin can recompute offsets from them
            // instead of piling up shifts.
            this.equippableOriginalPositions[i] = equippables[i].transform.localPosition;
        }

        bottomFillerLookup = new Dictionary<string, float>();
        // Heights are sums of fixed parts. With no loot and no equippables the filler is 30, and
        // each has-bottom-button entry carries the same value as its no-button twin.
        bottomFillerLookup[keyNoLoot + keyNoEq + keyNoBottomBtn] = 0 + 30;
        bottomFillerLookup[keyNoLoot + keyNoEq + keyHasBottomBtn] = 0 + 30;
        bottomFillerLookup[keyHasLoot + keyNoEq + keyNoBottomBtn] = 51 + 20 + 34;
        bottomFillerLookup[keyHasLoot + keyNoEq + keyHasBottomBtn] = 51 + 20 + 34;
        // Example: loot with one equippable gives 51 + 20 + 34 + 55 = 160, and with two
        // equippables 160 + 54 = 214.
        bottomFillerLookup[keyHasLoot + key1Eq + keyNoBottomBtn] = 51 + 20 + 34 + 55;
        bottomFillerLookup[keyHasLoot + key1Eq + keyHasBottomBtn] = 51 + 20 + 34 + 55;
        bottomFillerLookup[keyHasLoot + key2Eq + keyNoBottomBtn] = 51 + 20 + 34 + 55 + 54;
        bottomFillerLookup[keyHasLoot + key2Eq + keyHasBottomBtn] = 51 + 20 + 34 + 55 + 54;
        // No-loot entries subtract the 90 shift: one equippable gives 160 - 90 = 70 and two give
        // 214 - 90 = 124.
        bottomFillerLookup[keyNoLoot + key1Eq + keyNoBottomBtn] = bottomFillerLookup[keyHasLoot + key1Eq + keyNoBottomBtn] - equippableOffsetIfNoLoot; 
        bottomFillerLookup[keyNoLoot + key1Eq + keyHasBottomBtn] = bottomFillerLookup[keyHasLoot + key1Eq + keyHasBottomBtn] - equippableOffsetIfNoLoot; 
        bottomFillerLookup[keyNoLoot + key2Eq + keyNoBottomBtn] = bottomFillerLookup[keyHasLoot + key2Eq + keyNoBottomBtn] - equippableOffsetIfNoLoot; 
        bottomFillerLookup[keyNoLoot + key2Eq + keyHasBottomBtn] = bottomFillerLookup[keyHasLoot + key2Eq + keyHasBottomBtn] - equippableOffsetIfNoLoot; 

        // Hidden at startup, so the dialog appears only after Show.
        Hide();
    }


    private void OnButtonClicked(int index)
    {
        // Indices outside 0..2 are logged and ignored. A null callback is skipped, so a shown
        // button with no action does nothing when clicked.
        if (index < 0 || this.buttonCallbacks.Length <= index)
        {
            Debug.LogError("Clicked button with invalid button index " + index);
            return;
        }

        if (this.buttonCallbacks[index] != null)
            this.buttonCallbacks[index]();
    }

    private void AdjustLootboxesX()
    {
        float boxXfromLeftEdge = 50;
        float borderLeftRight = 5;
        float boxwidth = 80;
        // Example with 3 boxes: width = 3*80 + 3*5 - 5 = 250, first x = -125 + 50 = -75, so the
        // boxes sit at -75, 10 and 95.
        float lootboxesWidth = numLootBoxes * boxwidth + numLootBoxes * borderLeftRight - borderLeftRight;
        float firstBoxX = -lootboxesWidth * 0.5f + boxXfromLeftEdge;
        
        for (int i = 0; i < numLootBoxes; i++)
        {
            Vector3 originalPos = boxes[i].transform.localPosition;
            // Only x changes; y and z stay at the box's current values.
            boxes[i].transform.localPosition = new Vector3(firstBoxX + i * (boxwidth + borderLeftRight), originalPos.y, originalPos.z);
        }
    }

    private void AdjustBottomMargin()
    {
        bool hasLoot = numLootBoxes > 0;
        bool hasEquippables = numEquippables > 0;
        bool is1Equippable = numEquippables == 1;

        if (hasEquippables)
        {
            // Runs over every equippable slot, active or not, and always starts from the stored
            // original position, so repeated calls do not drift.
            for (int i = 0; i < equippables.Length; i++)
            {
                Vector3 originalPos = equippableOriginalPositions[i];
                float newY = originalPos.y;
                // Example: AddEquippable with no loot puts the item 90 above its start; a later
                // AddLoot reruns this and moves it back to its original y.
                if (!hasLoot)
                {
                    newY += equippableOffsetIfNoLoot;
                }
                equippables[i].transform.localPosition = new Vector3(originalPos.x, newY, originalPos.z);
            }
        }

        layoutKey = String.Empty;
        layoutKey += hasLoot ? keyHasLoot : keyNoLoot;
        if (hasEquippables)
        {
            // Any count above one uses the two-equippable key.
            layoutKey += is1Equippable ? key1Eq : key2Eq;
        }
        else
        {
            layoutKey += keyNoEq;
        }
        layoutKey += bottomButtonVisible ? keyHasBottomBtn : keyNoBottomBtn;
        
        // On a missing key the error is logged and the filler falls back to 0.
        if (!bottomFillerLookup.TryGetValue(layoutKey, out filler))
        {
            Debug.LogErrorFormat("Invalid state in layout pass: '{0}'", layoutKey);
            filler = 0;
        }

        // Example: a filler of 160 puts the bottom button at y -214, and minHeight grows the
        // layout element by the same 160.
        float bottomButtonY = -filler - 54;
        bottomResizeHandler.minHeight = filler;
        Vector3 original = this.buttonBottom.transform.localPosition;
        this.buttonBottom.transform.localPosition = new Vector3(original.x, bottomButtonY, original.z);
    }
}
