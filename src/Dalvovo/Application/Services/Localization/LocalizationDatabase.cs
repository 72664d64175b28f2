/*
 * Unity asset, creatable from the editor's Create menu, holding the localization entries that the
 * CSV loader fills and the service reads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Application.Services.Localization
{
    [CreateAssetMenu(fileName = "LocalizationDatabase", menuName = "Localization/Database")]
    public class LocalizationDatabase : ScriptableObject
    {
        public List<LocalizationEntry> entries = new List<LocalizationEntry>();
    }
}
