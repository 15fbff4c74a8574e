/*
 * Shows a tooltip while the pointer is over this object. Start installs OnHoverState as the hover
 * handler of the InteractiveObject it finds. That handler asks the shared TooltipManager to show
 * the tooltip for stringID at this transform, or to hide it when hovering ends.
 */
using EvbeDex;
using shipview;
using UnityEngine;

public class DisplayStaticTooltip: MonoBehaviour
{
    public string stringID;

    private InteractiveObject interactiveObject;
    private string localizedString = string.Empty;

    private void Start()
    {
        interactiveObject = Find.ComponentOnGameObject<InteractiveObject>(this);
        interactiveObject.setHoverState = OnHoverState;
        localizedString = "# " + Locale.Instance.GetString(stringID);
        if (string.IsNullOrEmpty(localizedString))
        {
            localizedString = $"Invalid string id: '{stringID}'";
        }
    }

    private void OnHoverState(bool isHovering)
    {
        if (isHovering)
        {
            TooltipManager.Instance.ShowTooltipFor(transform, stringID, -1);
        }
        else
        {
            TooltipManager.Instance.HideTooltipFor(transform);
        }
    }
}
