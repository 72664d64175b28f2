/*
 * Serializable records for localized text, where each key carries a context and a list pairing
 * language codes with translated values.
 */
using System;
using System.Collections.Generic;

namespace Dalvovo.Application.Services
{
    [Serializable]
    public class LocalizationEntry
    {
        public string key;
        public string context;
        public List<LocalizedText> translations;
    }

    [Serializable]
    public class LocalizedText
    {
        public string languageCode;
        public string value;
    }
}
