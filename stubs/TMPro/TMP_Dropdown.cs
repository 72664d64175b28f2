// Stand-in for TMPro.TMP_Dropdown (TextMeshPro package): holds its options and selected
// value and shows the selected option in its caption. Setting value keeps it within the
// options and raises onValueChanged when it changes; with no options it stays put.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }

            public string text
            {
                get => m_Text;
                set => m_Text = value;
            }
        }

        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        private readonly UnityEvent<int> _onValueChanged = new UnityEvent<int>();

        public TMP_Text captionText => m_CaptionText;

        /// <summary>The list itself: options added to it show once the caption is refreshed.</summary>
        public List<OptionData> options => m_Options;

        public UnityEvent<int> onValueChanged => _onValueChanged;

        public int value
        {
            get => m_Value;
            set
            {
                if (m_Options.Count == 0) return;
                int clamped = Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (clamped == m_Value) return;
                m_Value = clamped;
                RefreshShownValue();
                _onValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>Selects the option as the value setter does, without raising onValueChanged.</summary>
        public void SetValueWithoutNotify(int input)
        {
            if (m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (var option in options) m_Options.Add(new OptionData(option));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>Writes the selected option's text (empty when there is none) to the caption.</summary>
        public void RefreshShownValue()
        {
            if (m_CaptionText == null) return;
            m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text : "";
        }
    }
}
