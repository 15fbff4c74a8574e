/*
 * Mirrors a GuiButton's enabled state onto another GameObject's visibility: Awake subscribes to
 * the button's enable and disable events and applies the current state once, and OnDestroy
 * unsubscribes.
 */
using System;

using UnityEngine;

/// <summary>
/// Shows or hides itemToAffect according to the enabled state of the GuiButton found via
/// EvbeDex.Find.
/// </summary>
public class GuiButtonEnabledToggler : MonoBehaviour
{
    public enum Type
    {
        onlyVisibleWhenEnabled,
        onlyVisibleWhenDisabled,
    }

    public Type behaviour;
    public GameObject itemToAffect;

	void Awake () {
        GuiButton button = EvbeDex.Find.ComponentOnGameObject<GuiButton>(this);
        button.OnButtonEnabled += this.OnButtonEnabled;
        button.OnButtonDisabled += this.OnButtonDisabled;

        // The local holds GetButtonIsEnabled, so true means enabled and runs OnButtonEnabled.
        bool isDisabled = button.GetButtonIsEnabled();
        if (isDisabled)
        {
            OnButtonEnabled();
        }
        else
        {
            OnButtonDisabled();
        }
	}
	
	void OnDestroy () {
        GuiButton button = EvbeDex.Find.ComponentOnGameObject<GuiButton>(this);
        button.OnButtonEnabled -= this.OnButtonEnabled;
        button.OnButtonDisabled -= this.OnButtonDisabled;
	}

    void OnButtonEnabled()
    {
        // E.g. onlyVisibleWhenEnabled shows the item here, while onlyVisibleWhenDisabled hides it.
        itemToAffect.SetActive(behaviour == Type.onlyVisibleWhenEnabled);
    }

    void OnButtonDisabled()
    {
        itemToAffect.SetActive(behaviour == Type.onlyVisibleWhenDisabled);
    }
}
