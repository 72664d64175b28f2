/*
 * Contract for a global localization service. It offers synchronous and UniTask-based variants of
 * key lookup, language switching by code or by index, and localizing the texts on a given
 * GameObject. OnChangeLanguage notifies listeners when the language changes.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Dalvovo.Application.Services.Localization
{
    public interface ILocalizationService : IGlobalService
    {
        string GetCurrentLanguage();
        public string GetTranslation( string key );
        public UniTask<string> GetTranslationAsync( string key );
        public bool SetLanguage( string languageCode );
        public bool SetLanguage( int index );
        public UniTask<bool> SetLanguageAsync( int index );
        public void LocalizeTexts( GameObject objectText );
        public UniTask LocalizeTextsAsync( GameObject objectText );

        // --- Events ---
        public event System.Action OnChangeLanguage;
    }
}
