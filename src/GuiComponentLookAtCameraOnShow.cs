/*
 * On show, turns the object so its forward axis points away from the player's position.
 */
using UnityEngine;

[DisallowMultipleComponent]
public sealed class GuiComponentLookAtCameraOnShow : TetraUi.GuiComponent
{
    public override void OnShow()
    {
        transform.rotation = Quaternion.LookRotation(transform.position - TetraHelpers.GetPlayerTransform().position);
    }
}
