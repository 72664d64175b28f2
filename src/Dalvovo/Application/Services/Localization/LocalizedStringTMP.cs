/*
 * Marks a TextMeshPro text for localization: it exposes the stored key and writes translated text
 * into the TMP_Text on the same GameObject, which RequireComponent guarantees exists.
 */
using TMPro;
using UnityEngine;

namespace Dalvovo.Application.Services.Localization
{
    [DisallowMultipleComponent]
    [ExecuteAlways]
    [RequireComponent(typeof(TMP_Text))]
    public class LocalizedStringTMP : MonoBehaviour
    {
        [SerializeField]
        [HideInInspector]
        private string _keyOverride;

        private TMP_Text _text;

        public string Key => _keyOverride;

        public void ApplyTranslation(string translatedText)
        {
            // The text component is looked up on the first call and then cached.
            if (_text == null)
            {
                _text = GetComponent<TMP_Text>();
            }

            _text.text = translatedText;
        }
    }

}
