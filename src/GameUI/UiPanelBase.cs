/*
 * Shows or hides a panel through its required CanvasGroup, leaving the GameObject itself active.
 */
using UnityEngine;

namespace GameUI
{
    public class UiPanelBase : MonoBehaviour
    {
        public virtual void Show(bool value)
        {
            var group = gameObject.GetComponent<CanvasGroup>();
            group.alpha = value ? 1 : 0;
            group.interactable = value;
            group.blocksRaycasts = value;
        }
    }
}
