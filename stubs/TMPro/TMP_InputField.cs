// Stand-in for TMPro.TMP_InputField (TextMeshPro package): holds its text. The start's type
// command sets it and ends the edit (onSubmit, then onEndEdit), as pressing Enter does.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [SerializeField] private string m_Text = "";
        private readonly UnityEvent<string> _onEndEdit = new UnityEvent<string>();
        private readonly UnityEvent<string> _onSubmit = new UnityEvent<string>();

        public UnityEvent<string> onEndEdit => _onEndEdit;
        public UnityEvent<string> onSubmit => _onSubmit;

        public string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }

        public void SetTextWithoutNotify(string input) => text = input;
    }
}
