/*
 * Base for effects that a GuiController runs when its GUI is shown or hidden.
 */
using UnityEngine;

namespace TetraUi
{
    [RequireComponent(typeof(GuiController))]
    public abstract class GuiComponent : MonoBehaviour
    {
        public virtual void OnShow()
        {
        }

        public virtual void OnHide()
        {
        }
    }
}
