/*
 * Shows a consent window until GDPRDialogStatus reports acceptance, and hides the listed objects
 * while the window is open. The accept button stays disabled until the checkmark is on. Each
 * checkmark click flips the checked flag and updates both the check graphic and the button.
 * Accepting closes the window and stores acceptance.
 */
using System.Collections.Generic;
using UnityEngine;

public class GDPRWindow : MonoBehaviour
{
    public GameObject windowRoot;
    public GuiButton checkMark;
    public GuiButton acceptButton;

    public PulsateScale checkMarkPulsate;
    public GameObject checkMarkGo;

    public List<GameObject> hideWhenWindowOpen;

    bool checkmarkChecked;

    // Use this for initialization
    void Start()
    {
        bool shouldOpen = !GDPRDialogStatus.HasAccepted();
        SetWindowActive(shouldOpen);
        // When acceptance is already stored, the button handlers are never subscribed, so the
        // hidden window stays inert.
        if (!shouldOpen)
            return;

        checkMark.OnButtonClicked += OnCheckmarkClicked;
        acceptButton.OnButtonClicked += OnAcceptButtonClicked;

        SetAcceptButtonActive(false);
        SetCheckmarkActive(false);
    }

    void SetWindowActive(bool active)
    {
        windowRoot.SetActive(active);

        for (int i = 0; i < hideWhenWindowOpen.Count; ++i)
            hideWhenWindowOpen[i].SetActive(!active);
    }

    void OnCheckmarkClicked()
    {
        checkmarkChecked = !checkmarkChecked;
        SetCheckmarkActive(checkmarkChecked);
        SetAcceptButtonActive(checkmarkChecked);
    }

    void SetCheckmarkActive(bool active)
    {
        checkMarkGo.SetActive(active);
        // The pulsing runs only while the box is unchecked, to draw attention to it.
        checkMarkPulsate.enabled = !active;
    }

    void SetAcceptButtonActive(bool active)
    {
        if (active)
            acceptButton.Enable();
        else
            acceptButton.Disable();
    }


    void OnAcceptButtonClicked()
    {
        if (checkmarkChecked)
        {
            SetWindowActive(false);
            GDPRDialogStatus.OnPlayerAccepted();
        }
    }

    [ContextMenu("Debug: Reset GDPR acceptance")]
    void ResetGDPRAcceptance()
    {
        PlayerPrefs.DeleteKey("GDPR_User_viewed");
    }
}
