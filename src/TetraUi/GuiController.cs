/*
 * Runs OnShow or OnHide on each enabled GuiComponent found on this GameObject when Show or Hide is
 * called.
 */
using UnityEngine;

namespace TetraUi
{
    [DisallowMultipleComponent]
    public class GuiController : MonoBehaviour
    {
        bool isInitialized;
        GuiComponent[] guiComponents;

        public void Show()
        {
            if (!isInitialized)
            {
                Init();
            }

            for (var i = 0; i < guiComponents.Length; i++)
            {
                // Disabled components are skipped but stay in the list and run again once
                // re-enabled.
                if (guiComponents[i].enabled)
                {
                    guiComponents[i].OnShow();
                }
            }
        }

        public void Hide()
        {
            if (!isInitialized)
            {
                Init();
            }

            for (var i = 0; i < guiComponents.Length; i++)
            {
                if (guiComponents[i].enabled)
                {
                    guiComponents[i].OnHide();
                }
            }
        }

        /// <summary>
        /// The component list is collected once, on the first Show or Hide, so GuiComponents added
        /// later are never called.
        /// </summary>
        void Init()
        {
            isInitialized = true;
            guiComponents = GetComponents<GuiComponent>();
        }
    }
}
