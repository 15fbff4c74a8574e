/*
 * Shows the session's inventory amount for the chosen cargo type, rewriting the text only when
 * that amount changes.
 */
using UnityEngine;

public sealed class CargoGui : MonoBehaviour
{
    public Inventory.CargoType cargoType;

    public GuiChangeText changeCargoAmount;
    /// <summary>
    /// Starting at -1 makes the first Update write text for any non-negative amount.
    /// </summary>
    private int cachedCargoAmount = -1;

    void Update()
    {
        int cargoAmount = GameData.session.GetInventoryAmount((Inventory.InventoryType)cargoType);
        if (cachedCargoAmount != cargoAmount)
        {
            cachedCargoAmount = cargoAmount;
            changeCargoAmount.ChangeText(cachedCargoAmount.ToString());
        }
    }
}
