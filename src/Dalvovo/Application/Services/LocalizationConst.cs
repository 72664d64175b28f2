/*
 * Names the localization database asset and builds the CSV path inside the application data
 * folder.
 */
using UnityEngine;

namespace Dalvovo.Application.Services
{
    public static class LocalizationConst
    {
        public const string ASSETNAME = "LocalizationDatabase";
        public static string CSVPATH => UnityEngine.Application.dataPath + "/configuration/localization/Localizations.csv";
    }
}
