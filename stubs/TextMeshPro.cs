// Stand-in for TextMeshPro (TMPro): texts and the dropdown, only what src/ and example/ call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        [SerializeField] private string textValue = "";
        public string text { get { return textValue; } set { textValue = value; } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public TMP_Text captionText;
        [NonSerialized] public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        [SerializeField] private int valueField;

        /// <summary>Kept within the options; raises onValueChanged only when it changes.</summary>
        public int value
        {
            get { return valueField; }
            set
            {
                int clamped = Math.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (clamped == valueField) return;
                // Unlike TMP_Dropdown, which refreshes captionText to the chosen option, this stub
                // leaves the caption unchanged.
                valueField = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            valueField = 0;
        }
    }
}
