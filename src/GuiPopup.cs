/*
 * Configures and shows a popup: chained setters fill the heading, the description and its shadow
 * copy, and the button label and callback, skipping any unassigned reference. Show and Hide toggle
 * the object and run its GuiController's components.
 */
using UnityEngine;

using System;

using TMPro;

public class GuiPopup : MonoBehaviour {
    public TextMeshProUGUI heading;
    public TextMeshProUGUI description;
    public TextMeshProUGUI descriptionShadow;

    public TetraUi.GuiController guiController;

    public GuiButton button;

    Action buttonCallback;

    public GuiPopup SetText(string text)
    {
        if (description != null)
            description.text = text;
        if (descriptionShadow != null)
            descriptionShadow.text = text;
        return this;
    }

    public GuiPopup SetHeading(string text)
    {
        if (heading != null)
            heading.text = text;
        return this;
    }

    /// <summary>
    /// A null text keeps the button's current label but still replaces the callback; without a
    /// button the callback is not stored.
    /// </summary>
    public GuiPopup SetButtonTextAndCallback(string text, Action callback)
    {
        if (button != null)
        {
            if (text != null)
                button.SetText(text);
            this.buttonCallback = callback;
        }
        return this;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        guiController.Show();
    }

    public void Hide()
    {
        guiController.Hide();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Subscribes only while active, so clicks on a hidden popup do not reach the callback.
    /// </summary>
    void OnEnable()
    {
        if (button != null)
        {
            button.OnButtonClicked += OnButtonClicked;
        }
    }

    void OnDisable()
    {
        if (button != null)
        {
            button.OnButtonClicked -= OnButtonClicked;
        }
    }

    void OnButtonClicked()
    {
        if (buttonCallback != null)
        {
            buttonCallback();
        }
    }
}
