// Stand-in for TMPro.TMP_InputField (TextMeshPro package): holds its text. Setting text
// raises onValueChanged when it changes; the start's type command also ends the edit
// (onSubmit, then onEndEdit), as pressing Enter does.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [SerializeField] private string m_Text = "";
        private readonly UnityEvent<string> _onValueChanged = new UnityEvent<string>();
        private readonly UnityEvent<string> _onEndEdit = new UnityEvent<string>();
        private readonly UnityEvent<string> _onSubmit = new UnityEvent<string>();

        public UnityEvent<string> onValueChanged => _onValueChanged;
        public UnityEvent<string> onEndEdit => _onEndEdit;
        public UnityEvent<string> onSubmit => _onSubmit;

        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        private void SetText(string value, bool notify)
        {
            value ??= "";
            if (m_Text == value) return;
            m_Text = value;
            if (notify) _onValueChanged.Invoke(m_Text);
        }
    }
}
