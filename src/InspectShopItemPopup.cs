/*
 * Drives a popup that shows one shop item: callers fill the name, type, description, image and
 * skill-dot rows through setters, then call Show. The buy and close buttons route through private
 * handlers that play a UI sound and invoke whichever callbacks were last set. Stat rows are looked
 * up from the stats objects on the first SetSkillPoints call and then reused. Hide also drops the
 * explanation GIF reference, so the GIF appears only on Show calls made before the first Hide
 * after it is assigned.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InspectShopItemPopup : MonoBehaviour
{
    public Sprite solidBlob;
    public Sprite hollowBlob;
    public TextMeshProUGUI itemName; // Initialized in editor
    public TextMeshProUGUI type; // Initialized in editor
    public TextMeshProUGUI descriptionText; // Initialized in editor
    public GuiButton buyButton; // Initialized in editor
    public GuiButton closeButton; // Initialized in editor
    public Image image; // Initialized in editor
    public GameObject[] stats; // Initialized in editor
    public GameObject explanationGIF;

    TextMeshProUGUI[] propertyLabels;
    /// <summary>
    /// Indexed [stat row, dot]; each row holds numPropertyPoints images found under names Dot0 to
    /// Dot4.
    /// </summary>
    Image[,] propertyPoints;
    int numPropertyPoints = 5;
    Action buyButtonCallback;
    Action closeButtonCallback;

    void Start()
    {
        // Subscribed here and removed in OnDestroy, so the buttons hold no handlers after this
        // object is destroyed.
        closeButton.OnButtonClicked += OnCloseButtonClicked;
        buyButton.OnButtonClicked += OnBuyButtonClicked;
    }

    void OnDestroy()
    {
        closeButton.OnButtonClicked -= OnCloseButtonClicked;
        buyButton.OnButtonClicked -= OnBuyButtonClicked;
    }

    void OnCloseButtonClicked()
    {
        UiSounds.Instance.OnExitButtonClicked();
        // Hide runs before the callback, so a callback that calls Show reopens the popup.
        Hide();
        if( null != closeButtonCallback  ) {
            closeButtonCallback();
        }
    }

    void OnBuyButtonClicked()
    {
        UiSounds.Instance.OnBuyButtonClicked();
        // Buy does not hide the popup; whatever follows is left to the callback.
        if (null != buyButtonCallback)
        {
            buyButtonCallback();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);

        if (null != explanationGIF) {
            explanationGIF.SetActive(true);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        if (null != explanationGIF) {
            explanationGIF.SetActive(false);
            explanationGIF = null;
        }
    }

    public void SetName(string s)
    {
        if (null == itemName)
        {
            Debug.LogError("itemName is null, can't set string");
        }
        itemName.text = s;
    }

    public void SetType(string s)
    {
        type.text = s;
    }

    public void SetInfoText(string s) {
        descriptionText.text = s;
    }

    public void SetImage( Sprite s )
    {
        image.sprite = s;
    }

    public void SetButtonText(string s)
    {
        buyButton.SetText(s);
    }

    public void SetSkillPoints( int skillIndex, string label, int skillPoints ) {
        // Built once: for each stat object it looks up a Heading label and Dot0 to Dot4 images, so
        // stats must be assigned before the first call.
        if( null == propertyLabels) {
            propertyLabels = new TextMeshProUGUI[ stats.Length ];
            propertyPoints = new Image[ stats.Length, numPropertyPoints];
            for(int i = 0; i < stats.Length; i++ ) {
                propertyLabels[i] = EvbeDex.Find.ComponentOnChild<TextMeshProUGUI>( this, stats[i], "Heading" );
                for(int j = 0; j < numPropertyPoints; j++) {
                    propertyPoints[i,j] = EvbeDex.Find.ComponentOnChild<Image>( this, stats[i], "Dot" + j );
                }    
            }
        }

        // skillIndex must be below stats.Length, or the array access throws.
        propertyLabels[skillIndex].text = label;

        for( int j = 0; j < numPropertyPoints; j++) {
            // Fills the first skillPoints dots: with 3, dots 0 to 2 get solidBlob and 3 to 4 get
            // hollowBlob; 5 or more fills all, 0 or less fills none.
            propertyPoints[skillIndex, j].sprite = j < skillPoints ? solidBlob : hollowBlob;
        }
    }

    /// <summary>
    /// Enable or disable the button and set the callback to fire when it's pressed.
    /// Passing in null for the callback means nothing will happen when it's pressed.
    /// </summary>
    /// <param name="flag"></param>
    /// <param name="callback"></param>
    public void SetButtonEnabled(bool flag, Action callback = null)
    {
        if (true == flag)
        {
            buyButton.Enable();

        }
        else
        {
            buyButton.Disable();
        }
        // Replaced on every call regardless of flag, so disabling with no callback also clears the
        // previous one.
        buyButtonCallback = callback;
    }

    public void SetCloseButtonCallback(Action callback)
    {
        // Runs after Hide when close is clicked; with null, close only plays its sound and hides.
        closeButtonCallback = callback;
    }
}
