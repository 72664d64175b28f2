// Stand-in for UnityEngine.UI.Text (Unity UI package): a label holding its text.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get => m_Text;
            set => m_Text = value;
        }
    }
}
