// Stand-in for TMPro.TMP_Text and TextMeshProUGUI (TextMeshPro package): a label holding its
// text. TextMeshProUGUI is the only concrete text class, so a "+" placeholder of a TMP_Text
// field in an asset file gets one.
namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] private string m_text = "";

        public string text
        {
            get => m_text;
            set => m_text = value;
        }

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
