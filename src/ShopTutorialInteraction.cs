/*
 * Guides the player through a shop tutorial with a floating tooltip and an animated arrow. Each
 * frame, Update reads the shop's popup state and whether the tracked slot still holds an item. It
 * first points at that item. It hides the hints while the popup is open. After the item is gone,
 * it points to the exit to the ship. PointToExit reuses the arrow that PointToCannon creates, so
 * the cannon step must run first.
 */
using EvbeDex;
using UnityEngine;
using UnityEngine.UI;

public class ShopTutorialInteraction : MonoBehaviour
{
    Tooltip tooltip;
    GameObject arrow;
    Animator arrowAnim;

    Shop shop;

    bool isCannonSelected;
    bool isCannonBought;
    int cannonItemSlot;
    Shop.Item? cannonItem;

    private void Start()
    {
        shop = Find.ComponentOnGameObject<Shop>(this);

        var go = Instantiate(shop.tutorialTooltip);
        go.transform.localScale = Vector3.one * 0.0014f;

        tooltip = go.GetComponent<Tooltip>();
        tooltip.HideWithoutTransition();

        // The value -2 means the slot has not been looked up yet. Update queries it once and keeps
        // whatever the shop returns.
        cannonItemSlot = -2;
    }

    void Update()
    {
        isCannonSelected = shop.IsShowingPopup;

        if(cannonItemSlot == -2)
        {
            cannonItemSlot = shop.GetFirstSlotNumberWithItem();
        }

        if(cannonItemSlot >= 0)
        {
            cannonItem = shop.GetItemForSlot(cannonItemSlot);
            // An empty slot means the item has been bought.
            isCannonBought = !cannonItem.HasValue;
        }

        if(!isCannonSelected && !isCannonBought)
        {
            PointToCannon();
        }

        // Checking IsDisplaying keeps the hide animation and Hide from firing again while the
        // tooltip is already hidden.
        if (isCannonSelected && !isCannonBought && tooltip.IsDisplaying)
        {
            arrowAnim.SetBool("Hide", true);
            tooltip.Hide();
        }

        if (isCannonBought)
        {
            PointToExit();
        }
    }

    public void PointToCannon()
    {
        // Repositioning happens only while the tooltip is not displaying, so a visible hint is
        // left in place.
        if(tooltip.IsDisplaying == false)
        {
            var targetPos = cannonItem.Value.visual.transform.position;
            tooltip.SetPos(targetPos + Vector3.up * 2.2f + Vector3.right * 0.4f);

            // The first call creates the arrow. Later calls replay its animation through the Reset
            // flag.
            if (arrow == null)
            {
                arrow = Instantiate(shop.tutorialArrowDown);
                arrowAnim = arrow.GetComponent<Animator>();
                arrow.transform.localScale = Vector3.one * 5f;

                arrowAnim.SetBool("Reset", false);
                arrowAnim.SetBool("Hide", false);
            }
            else
            {
                arrowAnim.SetBool("Hide", false);
                arrowAnim.SetBool("Reset", true);
            }

            arrow.transform.position = targetPos + Vector3.up * 0.5f;

            tooltip.SetLocalizedTextKey("Tutorial/Shop/PressToInspect");
            tooltip.Show();
        }
    }
    
    public void PointToExit()
    {
        if(tooltip.IsDisplaying == false)
        {
            var targetPos = shop.toShip.transform.position;

            tooltip.SetPos(targetPos + Vector3.up * 2.2f + Vector3.right * -1.7f);
            arrow.transform.position = targetPos + Vector3.up * 0.5f;

            arrowAnim.SetBool("Hide", false);
            arrowAnim.SetBool("Reset", true);
            
            // Parenting the tooltip to the arrow means halving the arrow's scale on the next line
            // also shrinks the tooltip.
            tooltip.transform.SetParent(arrow.transform);
            arrow.transform.localScale *= 0.5f;

            tooltip.SetLocalizedTextKey("Tutorial/Shop/PressToGoToShip");
            tooltip.Show();
            // The shop is told the tutorial is finished when the exit hint is shown.
            shop.OnFinishedTutorial();
        }
    }
}
