/*
 * Shows the session's visualized ship health amount and capacity, updating each text only when its
 * value changes.
 */
using UnityEngine;

public sealed class ShipHealthGui : MonoBehaviour
{
    public GuiChangeText textAmount;
    public EvbeDex.LocalizedText textCapacity;
    
    /// <summary>
    /// Both caches start at 0, so an initial value of 0 writes no text until the value changes.
    /// </summary>
    private float cachedAmount;
    private float cachedCapacity;

    private void Update()
    {
        float amount = GameData.session.ShipHealthAmountVisualized;
        if (cachedAmount != amount)
        {
            cachedAmount = amount;
            textAmount.ChangeText(cachedAmount.ToString());
        }

        float capacity = GameData.session.ShipHealthCapacityVisualized;
        if (cachedCapacity != capacity)
        {
            cachedCapacity = capacity;
            textCapacity.SetTemplateArgument(0, cachedCapacity.ToString());
        }
    }
}
