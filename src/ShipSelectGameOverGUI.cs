/*
 * Game-over panel that shows a text and an XP amount. Show fills both XP labels, with only the
 * main label coloring "XP", then activates the object and notifies the GUI component. Hide does
 * the same steps in reverse order. The close button's handler is subscribed only while the object
 * is enabled.
 */
using UnityEngine;

public class ShipSelectGameOverGUI : MonoBehaviour
{
    public TMPro.TextMeshProUGUI description;
    public TMPro.TextMeshProUGUI xpText;
    public TMPro.TextMeshProUGUI xpShadow;
    public TetraUi.GuiComponent guiComponent;

    public GuiButton closeButton;

    public void Show(string text, int xp)
    {
        description.text = text;
        xpText.text = xp + " <color=#73B0C3>XP</color>";
        xpShadow.text = xp + " XP";
        gameObject.SetActive(true);
        guiComponent.OnShow();
    }

    public void Hide()
    {
        guiComponent.OnHide();
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        closeButton.OnButtonClicked += Hide;
    }

    void OnDisable()
    {
        closeButton.OnButtonClicked -= Hide;
    }
}
