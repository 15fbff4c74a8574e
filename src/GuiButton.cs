/*
 * Turns an InteractiveObject into a clickable button with normal, hover and disabled looks. Awake
 * finds the background Image and an optional TextMeshPro label, then plugs OnSelectionStateChanged
 * and OnClicked into the base class's setSelectionState and onClicked delegates, so pointer
 * handling drives the visuals and clicks. Hover changes are tweened with LeanTween on this
 * GameObject. Disable cancels those tweens and adds InteractionIgnore, and Enable removes it
 * again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


// This class adds some extra info to InteractiveObject and makes it act as a button
public class GuiButton : InteractiveObject
{
    /// <summary>
    /// Set at the end of Awake. OnSelectionStateChanged throws while it is false, so the delegates
    /// must not be driven before Awake.
    /// </summary>
    bool awakeHasRun = false;

    public bool resizeOnHoover;

    [Header("Button sprites (optional)")]
    public Sprite normalBackground;
    public Sprite hoverBackground;
    public Sprite disabledBackground;

    [Header("Optional references")]
    public Image buttonBackground;
    public TextMeshProUGUI buttonText;
    bool isDisabled = false;
    bool hasText = false;

    [Header("Button color tint")]
    public Color buttonNormal = Color.white;
    public Color buttonHover = Color.white;
    public Color buttonDisabled= Color.white;

    [Header("Text color")]
    public Color textNormal= Color.black;
    public Color textHover= Color.black;
    public Color textDisabled = Color.grey;

    public delegate void guiButtonCallback();
    public event guiButtonCallback OnButtonClicked;
    public event guiButtonCallback OnButtonEnabled;
    public event guiButtonCallback OnButtonDisabled;

    void Awake()
    {
        // GetComponentInChildren also searches this GameObject itself; a button with no Image
        // anywhere fails here with an exception.
        if (buttonBackground == null)
        {
            buttonBackground = gameObject.GetComponentInChildren<Image>();
            if (buttonBackground == null)
                throw new Exception("Could not find Image component to use as buttonBackground for " + gameObject.name);
        }
        buttonBackground.color = buttonNormal;

        // Assumed true, then cleared only if no label is assigned or found; every text write below
        // is gated on this flag.
        hasText = true;
        if (buttonText == null)
        {
            buttonText = gameObject.GetComponentInChildren<TextMeshProUGUI>();
            if (buttonText == null)
                hasText = false;
        }

        selectionMode = SelectionMode.ActAsButton;
        setSelectionState = OnSelectionStateChanged;
        onClicked = OnClicked;

        awakeHasRun = true;
    }

    public void SetText(string str)
    {
        if (hasText)
            buttonText.text = str;
    }

    public bool GetButtonIsEnabled() {
        return !isDisabled;
    }

    public void Enable() {
        if (isDisabled) {
            isDisabled = false;
            // isDisabled must be cleared first, or OnSelectionStateChanged returns early and the
            // disabled colors stay; Unselected tweens back to the normal colors and sprite.
            this.OnSelectionStateChanged(SelectionState.Unselected);
            // Removing InteractionIgnore lets ObjectInteraction treat pointer hits on this object
            // as interactions again.
            Destroy(gameObject.GetComponent<InteractionIgnore>());
            if (OnButtonEnabled != null) OnButtonEnabled();
        }
    }

    public void Disable()
    {
        if (!isDisabled)
        {
            isDisabled = true;
            gameObject.AddComponent<InteractionIgnore>();
            // Stops any running hover tween so it cannot overwrite the disabled colors set next.
            LeanTween.cancel(this.gameObject);
            buttonBackground.color = buttonDisabled;
            if (hasText)
                buttonText.color = textDisabled;

            if (disabledBackground != null)
                buttonBackground.sprite = disabledBackground;
            else if (normalBackground != null)
                 buttonBackground.sprite = normalBackground;

            if (OnButtonDisabled != null) OnButtonDisabled();
        }
    }

    void OnClicked()
    {
        if (OnButtonClicked != null && !isDisabled)
        {
            if (EvbeDex.SingleInstanceBehavior<UiSounds>.GetInstance() != null)
                 EvbeDex.SingleInstanceBehavior<UiSounds>.Instance.OnButtonClick();
            OnButtonClicked();
        }
    }

    void OnSelectionStateChanged(SelectionState state)
    {
        if (!awakeHasRun) {
            throw new Exception("Awake has not been executed yet!");
        }
        if (isDisabled)
            return;

        float transitionTime = 0.15f;

        // Only Highlighted counts as hover; Selected and Unselected both get the normal look.
        bool isHoover = state == SelectionState.Highlighted;
        Sprite newSprite = isHoover ? hoverBackground : normalBackground;
        Color newButtonColor = isHoover ? buttonHover : buttonNormal;
        Color newTextColor = isHoover ? textHover : textNormal;

        Color startButtonColor = buttonBackground.color;
        Color startTextColor = hasText ? buttonText.color : Color.black;

        // Skips the text tween when the label is missing or already has the target color.
        bool textNeedTrans = !startTextColor.Equals(newTextColor) && hasText;

        if (isHoover)
        {
            EvbeDex.SingleInstanceBehavior<UiSounds>.Instance.OnButtonHover();
        }

        LeanTween.cancel(gameObject);
        LTDescr tween = LeanTween.value(gameObject, 0f, 1f, transitionTime).setOnUpdate(
                delegate (float val)
                {
                    this.buttonBackground.color = Color.Lerp(startButtonColor, newButtonColor, val);
                    if (textNeedTrans)
                        buttonText.color = Color.Lerp(startTextColor, newTextColor, val);
                    
                    if (resizeOnHoover) {
                        float newScale = isHoover ? 1.2f : 1f;
                        // Lerps from the current scale, which changes every update, so the motion
                        // eases out; e.g. at val 0.5 with scale 1.1 heading to 1.2 it becomes
                        // 1.15.
                        float scale = Mathf.Lerp(this.transform.localScale.x, newScale, val);
                        transform.localScale = new Vector3(scale, scale, 1f);
                    }
                }
            );
        // The sprite swaps at once rather than being tweened, and a null target sprite keeps the
        // current one.
        if (newSprite != null)
             buttonBackground.sprite = newSprite;
    }
}
