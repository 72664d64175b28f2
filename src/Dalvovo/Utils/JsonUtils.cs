using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Dalvovo.Utils
{
    /// <summary>
    /// Reads and writes objects as JSON files. Enums are written by name, and the engine's value
    /// types (vectors, quaternions, colours) by their fields only, as the engine serializes them.
    /// </summary>
    public static class JsonUtils
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new EngineFieldsContractResolver(),
            Converters = { new StringEnumConverter() }
        };

        /// <summary>
        /// The object read from the file, or null when the file is missing or does not hold one.
        /// </summary>
        public static T LoadFromFile<T>(string path)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), _settings);
            }
            catch (Exception e)
            {
                Debug.LogError($"[JsonUtils] Could not load {path}: {e.Message}");
                return default;
            }
        }

        /// <summary>
        /// Writes the object over the file; a failure is logged.
        /// </summary>
        public static void SaveToFile<T>(T data, string path, bool prettyPrint)
        {
            try
            {
                File.WriteAllText(path, JsonConvert.SerializeObject(data, prettyPrint ? Formatting.Indented : Formatting.None, _settings));
                Debug.Log($"[JsonUtils] Saved {path}");
            }
            catch (Exception e)
            {
                Debug.LogError($"[JsonUtils] Could not save {path}: {e.Message}");
            }
        }

        private class EngineFieldsContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (objectType.Namespace != "UnityEngine" || !objectType.IsValueType)
                    return base.GetSerializableMembers(objectType);

                return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public).Cast<MemberInfo>().ToList();
            }
        }
    }
}
