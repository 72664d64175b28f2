// Stand-in for UnityEngine.JsonUtility (Unity engine): like Unity's, it writes and reads the
// public and [SerializeField] fields of one object, never properties, and a top-level list or
// array has no fields, so it is written as "{}".
using System.Collections;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            if (obj is IEnumerable) return "{}";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, _settings);
        }

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, _settings);

        private class FieldsOnly : DefaultContractResolver
        {
            protected override System.Collections.Generic.IList<JsonProperty> CreateProperties(System.Type type, MemberSerialization memberSerialization)
                => type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    .Select(f => { var p = CreateProperty(f, memberSerialization); p.Readable = p.Writable = true; return p; })
                    .ToList();
        }
    }
}
