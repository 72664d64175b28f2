using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Dalvovo.Utils
{
    /// <summary>
    /// Reads objects from JSON files.
    /// </summary>
    public static class JsonUtils
    {
        /// <summary>
        /// Returns null (the default) when the file cannot be read or is not valid JSON of T; the
        /// reason is logged.
        /// </summary>
        public static T LoadFromFile<T>(string path)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
            }
            catch (Exception e)
            {
                Debug.LogError($"[JsonUtils] Could not load {path}: {e.Message}");
                return default;
            }
        }
    }
}
