/*
 * Fills the localization database asset from the CSV at startup, then answers key lookups for one
 * current language and pushes the results into LocalizedStringTMP components. Resolve must run
 * before Initialize, which reads the default language from the application manager, loads the CSV
 * through LocalizationsDataBaseBuilder, selects the language and reports the service ready.
 * Lookups compare keys and language codes ignoring case, and fall back to returning the key
 * itself. A language change stores the code and raises OnChangeLanguage; the async lookup and
 * setters first yield to the player loop and catch exceptions, and the async setters wait one more
 * frame before raising the event.
 */
using Dalvovo.Application.Services;
using VContainer;
using UnityEngine;
using System;
using System.Linq;
using Dalvovo.Application.Core;
using Dalvovo.Application.Managers.Errors;
using Cysharp.Threading.Tasks;

namespace Dalvovo.Application.Services.Localization
{
    public class LocalizationService : BaseMonoService, ILocalizationService
    {
        /// <summary>
        /// Raised after each accepted language change, by code or by index; a rejected code or
        /// index does not raise it.
        /// </summary>
        public event Action OnChangeLanguage;

        private IApplicationManager _applicationManager;
        /// <summary>
        /// Assigned in the inspector; Initialize reports the service as failed and stops when it is
        /// missing.
        /// </summary>
        [SerializeField] private LocalizationDatabase _localizationDDBB;

        /// <summary>
        /// Stored exactly as the caller passed it, keeping its case; null until a language is
        /// accepted.
        /// </summary>
        string _currentLanguage;

        #region Public Methods

        [Inject]
        public void Resolve(
            IApplicationManager applicationManager)

        {
            _applicationManager = applicationManager;
        }

        /// <summary>
        /// Being async void, the caller cannot await the CSV load; readiness is reported only
        /// through RaiseServiceReady after the load, and is never reported when the database
        /// reference is missing.
        /// </summary>
        public async override void Initialize()
        {
            string defaultLanguage = _applicationManager.Info.Language;
            if (_localizationDDBB == null)
            {
                RaiseServiceFailed((int)ErrorType.ApplicationError, (int)ApplicationErrorCode.LocalizationError, $"[{this}] Localization DDBB is null or not initialized", "");
                return;
            }

            // Entries are rewritten in place on the asset, and the language check below must
            // follow so that the CSV's languages are already present.
            await LocalizationsDataBaseBuilder.LoadCSVToScriptable(_localizationDDBB);

            // If the default language is missing, _currentLanguage stays null and every lookup
            // finds no translation, so it warns and returns the key.
            if (!SetLanguage(defaultLanguage))
            {
                Debug.LogWarning($"[{this}] Default language {defaultLanguage} not found in localization data");
            }

            RaiseServiceReady(this);
        }

        public override void Shutdown()
        {
        }

        public string GetCurrentLanguage()
        {
            return _currentLanguage;
        }

        // Synchronous method
        public string GetTranslation(string key)
        {
            // Both sides are lowercased, so "Menu_Title" matches a stored "menu_title"; each call
            // scans the entry list and the first match wins.
            string lowerKey = key.ToLower();
            LocalizationEntry entry = _localizationDDBB.entries.FirstOrDefault(e => e.key.ToLower() == lowerKey);
            if (entry == null)
            {
                // Unknown keys come back unchanged without a warning, unlike keys that lack a
                // translation.
                return key;
            }

            // Example: current language "EN" matches a stored "en"; when no language is set the
            // right side is null and nothing matches.
            LocalizedText text = entry.translations.FirstOrDefault(t => t.languageCode.ToLower() == _currentLanguage?.ToLower());

            // An empty CSV cell counts as no translation, so the key is shown instead.
            if (text == null || string.IsNullOrEmpty(text.value))
            {
                Debug.LogWarning($"[{this}] Cannot find any translation with key: '{key}'");
                return key;
            }

            return text.value;
        }

        // Asynchronous method
        public async UniTask<string> GetTranslationAsync(string key)
        {
            try
            {
                // Yielding first means the lookup never completes synchronously; any exception,
                // including one from a null key, is caught below and the key is returned.
                await UniTask.Yield();

                if (_localizationDDBB == null || _localizationDDBB.entries == null)
                {
                    Debug.LogError($"[{this}] Localization database is not initialized");
                    return key;
                }

                string lowerKey = key.ToLower();
                LocalizationEntry entry = _localizationDDBB.entries.FirstOrDefault(e => e.key.ToLower() == lowerKey);

                if (entry == null)
                {
                    return key;
                }

                LocalizedText text = entry.translations.FirstOrDefault(t => t.languageCode.ToLower() == _currentLanguage?.ToLower());

                if (text == null || string.IsNullOrEmpty(text.value))
                {
                    Debug.LogWarning($"[{this}] Cannot find any translation with key: '{key}'");
                    return key;
                }

                return text.value;
            }
            catch (Exception ex)
            {
                Debug.LogError($"[{this}] Can not find any translation with key: '{key}': {ex.Message}");
                return key;
            }
        }
        /// <summary>
        /// Accepts a code only if at least one entry has a translation with it, ignoring case; "ES"
        /// is accepted for a stored "es" and kept as "ES".
        /// </summary>
        public bool SetLanguage(string languageCode)
        {
            if (_localizationDDBB.entries.Any(entry => entry.translations.Any(t => string.Equals(t.languageCode, languageCode, StringComparison.OrdinalIgnoreCase))))
            {
                _currentLanguage = languageCode;
                OnChangeLanguage?.Invoke();
                return true;
            }
            return false;
        }

        // Asynchronous method
        public async UniTask<bool> SetLanguageAsync(string languageCode)
        {
            try
            {
                await UniTask.Yield();

                if (_localizationDDBB == null || _localizationDDBB.entries == null)
                {
                    Debug.LogError($"[{this}] Localization database is not initialized");
                    return false;
                }

                bool languageExists = _localizationDDBB.entries.Any(entry =>
                    entry.translations.Any(t => t.languageCode.Equals(languageCode, StringComparison.OrdinalIgnoreCase)));

                if (!languageExists)
                {
                    Debug.LogWarning($"[{this}] Language code '{languageCode}' not found in database");
                    return false;
                }

                _currentLanguage = languageCode;
                // During this frame lookups already use the new language, but listeners are
                // notified one frame later.
                await UniTask.NextFrame();
                OnChangeLanguage?.Invoke();

                Debug.Log($"[{this}] Language successfully changed to: {_currentLanguage}");
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError($"[{this}] Error changing language to '{languageCode}': {ex.Message}");
                return false;
            }
        }
        /// <summary>
        /// Index into the distinct language codes in order of first appearance across all entries;
        /// with a header "key;context;en;es" and a first entry carrying both, 0 selects "en" and 1
        /// selects "es".
        /// </summary>
        public bool SetLanguage(int index)
        {
            if (_localizationDDBB == null || _localizationDDBB.entries == null)
                return false;

            var allLanguages = _localizationDDBB.entries
                .SelectMany(e => e.translations)
                .Select(t => t.languageCode)
                .Distinct()
                .ToList();

            // Out-of-range indices, including negative ones, leave the current language unchanged.
            if (index < 0 || index >= allLanguages.Count)
                return false;

            _currentLanguage = allLanguages[index];
            OnChangeLanguage?.Invoke();

            return true;
        }

        // Asynchronous method
        public async UniTask<bool> SetLanguageAsync(int index)
        {
            try
            {
                await UniTask.Yield();

                if (_localizationDDBB == null || _localizationDDBB.entries == null)
                {
                    Debug.LogError($"[{this}] Localization database is not initialized");
                    return false;
                }

                var allLanguages = _localizationDDBB.entries
                    .SelectMany(e => e.translations)
                    .Select(t => t.languageCode)
                    .Distinct()
                    .ToList();

                if (index < 0 || index >= allLanguages.Count)
                {
                    Debug.LogError($"[{this}] Language index {index} is out of range");
                    return false;
                }

                _currentLanguage = allLanguages[index];
                await UniTask.NextFrame();
                OnChangeLanguage?.Invoke();

                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError($"[{this}] Error changing language: {ex.Message}");
                return false;
            }
        }

        public void LocalizeTexts(GameObject objectText)
        {
            // Includes inactive children, so hidden texts are translated too.
            var localizedTexts = objectText.GetComponentsInChildren<LocalizedStringTMP>(true);

            foreach (var text in localizedTexts)
            {
                string key = text.Key;
                // Components with a blank key are left as they are.
                if (string.IsNullOrWhiteSpace(key))
                    continue;

                string translation = GetTranslation(key);
                text.ApplyTranslation(translation);
            }
        }

        // Asynchronous method
        public async UniTask LocalizeTextsAsync(GameObject objectText)
        {
            // Starts one lookup per component with a non-blank key, then waits for all of them;
            // each lookup yields first, so none is applied before the next player-loop step.
            var tasks = objectText
                .GetComponentsInChildren<LocalizedStringTMP>(true)
                .Select(async tmpText =>
                {
                    string key = tmpText.Key;
                    if (!string.IsNullOrWhiteSpace(key))
                    {
                        string translation = await GetTranslationAsync(key);
                        tmpText.ApplyTranslation(translation);
                    }
                });

            await UniTask.WhenAll(tasks);
        }



        #endregion
    }
}
