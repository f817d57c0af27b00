// A plain stand-in of the engine's Canvas, CanvasGroup and RectOffset, written for this project; it is not the engine.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Marks the root of a screen UI; UiDriver.Screen lists what lies under each Canvas root.
    /// </summary>
    public class Canvas : Behaviour
    {
    }

    /// <summary>
    /// Alpha 0 hides the object and its children; interactable and blocksRaycasts off stop clicks
    /// (see UiDriver).
    /// </summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    [Serializable]
    public class RectOffset
    {
        public int left { get; set; }
        public int top { get; set; }

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.top = top;
        }
    }
}
