// A plain stand-in of the engine's UI graphics (Graphic, Image, Text), written for this project; it is not the engine.
// Nothing is drawn: the values are kept and UiDriver.Screen prints them.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;

        /// <summary>
        /// The RectTransform of the object (a UI object is created with one).
        /// </summary>
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Filled
        }

        public enum FillMethod
        {
            Horizontal
        }

        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public Type type { get; set; } = Type.Simple;
        public FillMethod fillMethod { get; set; } = FillMethod.Horizontal;
        public int fillOrigin { get; set; }

        /// <summary>
        /// Only matters (and is only printed) for a Filled image.
        /// </summary>
        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }

        /// <summary>
        /// Sizes the object to its sprite's rect; an image without a sprite keeps its size.
        /// </summary>
        public void SetNativeSize()
        {
            if (sprite != null)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }

    public class Text : Graphic
    {
    }
}
