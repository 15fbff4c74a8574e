/*
 * Ship-selection stats panel, filled through chained setters that each return the panel. Reset
 * restarts slot counting at zero; after that, unlock predicates fill a fixed pool of inspector
 * slots, and the price, unlock state and button callback are set. Adding a predicate and setting
 * the unlock state both recompute the vertical layout of the price holder, the button and the
 * bottom filler. The callback is dropped on every disable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TetraUi;

public class ShipSelectStatsGUI : MonoBehaviour
{
    public TMPro.TextMeshProUGUI title;
    public TMPro.TextMeshProUGUI description;
    public TMPro.TextMeshProUGUI perksText;
    public GameObject[] unlockPredicates;
    public GameObject[] checkMarks;
    public TMPro.TextMeshProUGUI[] unlockTexts;
    public GameObject priceHolder;
    public TMPro.TextMeshProUGUI priceText;
    public GameObject outOfMoneyHolder;
    public TMPro.TextMeshProUGUI outOfMoneyText;
    public TMPro.TextMeshProUGUI buttonText;
    public LayoutElement bottomFiller;
    public GuiButton button;
    
    private int unlockCounter;
    private bool isUnlocked;

    private Action buttonCallback;

    private void Awake()
    {
    }

    private void OnEnable()
    {
        button.OnButtonClicked += OnButtonClicked;
    }

    private void OnDisable()
    {
        button.OnButtonClicked -= OnButtonClicked;
        // Because the callback is cleared here, it never survives a disable, and a re-enabled
        // panel needs SetButtonClickCallback again.
        this.buttonCallback = null;
    }

    private void OnButtonClicked()
    {
        if (this.buttonCallback != null)
            buttonCallback();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        EvbeDex.Find.ComponentOnGameObject<GuiController>(this).Show();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public ShipSelectStatsGUI Reset()
    {
        this.unlockCounter = 0;
        this.isUnlocked = false;
        this.perksText.gameObject.SetActive(false);
        // Hides every predicate slot. The price holder is shown and the out-of-money notice hidden
        // only when at least one slot exists, because both calls sit inside the loop.
        for (int i = 0; i < unlockPredicates.Length; ++i)
        {
            unlockPredicates[i].SetActive(false);
            outOfMoneyHolder.SetActive(false);
            priceHolder.SetActive(true);
        }

        return this;
    }

    public ShipSelectStatsGUI SetTitle(string title)
    {
        this.title.text = title;

        return this;
    }

    public ShipSelectStatsGUI SetDescription(string text)
    {
        this.description.text = text;

        return this;
    }

    public ShipSelectStatsGUI SetPerksText(string text)
    {
        this.perksText.text = text;
        this.perksText.gameObject.SetActive(true);

        return this;
    }

    public ShipSelectStatsGUI AddUnlockPredicate(string text, bool isCompleted)
    {
        // unlockCounter indexes the next free slot. unlockTexts and checkMarks must be at least as
        // long as unlockPredicates, or the lines below throw.
        if (unlockCounter >= unlockPredicates.Length)
            throw new Exception("Too many unlock predicates! Only supported " + unlockPredicates.Length);

        this.unlockPredicates[this.unlockCounter].SetActive(true);
        this.unlockTexts[this.unlockCounter].text = text;
        this.checkMarks[this.unlockCounter].SetActive(isCompleted);
        this.unlockCounter++;
        this.CalcBottomMargin();

        return this;
    }

    public ShipSelectStatsGUI SetPrice(int price)
    {
        this.priceText.text = "<sprite name=\"UIXPIcon\"> " + price.ToString(); ;

        return this;
    }

    public ShipSelectStatsGUI SetIsUnlocked(bool alreadyUnlocked, bool canUnlock)
    {
        this.isUnlocked = alreadyUnlocked;
        // An owned ship hides its price, and the button label is looked up as Play when owned or
        // Unlock otherwise.
        this.priceHolder.SetActive(!alreadyUnlocked);
        var locale =EvbeDex.Singleton<EvbeDex.Locale>.Instance;
        string buttonTextKey = alreadyUnlocked ? "ShipSelect/Play" : "ShipSelect/Unlock";
        this.buttonText.text = locale.GetString(buttonTextKey);

        // An owned ship keeps the button usable even when canUnlock is false. Only an unowned ship
        // with canUnlock false disables the button and shows the out-of-money notice.
        if (canUnlock || alreadyUnlocked)
        {
            this.button.Enable();
            this.outOfMoneyHolder.SetActive(false);
        }
        else
        {
            this.button.Disable();
            this.outOfMoneyHolder.SetActive(true);
        }

        CalcBottomMargin();

        return this;
    }

    public ShipSelectStatsGUI SetButtonClickCallback(Action callback)
    {
        this.buttonCallback = callback;

        return this;
    }

    public void DisableButton()
    {
        // Detaches the click handler until the next OnEnable subscribes it again.
        this.button.OnButtonClicked -= OnButtonClicked;
        this.buttonCallback = null;
    }

    private void CalcBottomMargin()
    {
        // Each used slot takes 80 units. The price holder sits 40 below the slots and the button
        // 70 below the price holder; when unlocked, the button takes the place of the hidden price
        // holder. Example: two slots, locked, gives price y -200, button y -270 and filler minimum
        // height 2*80 + 90 + 70 = 320.
        float buttonHeight = isUnlocked ? 0 : 70;
        float priceHolderOffset = -80 * unlockCounter - 40;

        var priceHolderPos = priceHolder.transform.localPosition;
        priceHolderPos.y = priceHolderOffset;
        priceHolder.transform.localPosition = priceHolderPos;
        
        var buttonPos = button.transform.localPosition;
        buttonPos.y = priceHolderOffset - buttonHeight;
        button.transform.localPosition = buttonPos;

        this.bottomFiller.minHeight = unlockCounter * 80 + 90 + buttonHeight;
    }
}
