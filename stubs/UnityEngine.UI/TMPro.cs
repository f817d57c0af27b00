// A plain stand-in of the engine's TextMeshPro texts and input field, written for this project; it is not the engine.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
    }

    /// <summary>
    /// Screen UI text (listed by UiDriver.Screen).
    /// </summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>
    /// World-space text (runner names, rank labels); the host prints it with the racers.
    /// </summary>
    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string m_Text = "";

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }
    }
}
