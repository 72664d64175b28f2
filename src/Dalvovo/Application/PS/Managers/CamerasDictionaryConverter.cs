/*
 * Newtonsoft converter that writes an id-keyed camera dictionary as a plain JSON array of
 * CameraData and rebuilds the dictionary when reading such an array.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dalvovo.Application.PS.Managers
{
    /// <summary>
    /// Convert json data deserialization from server to Dictionary 
    /// </summary>
    public class CamerasDictionaryConverter : JsonConverter
    {
        /// <summary>
        /// Returns true for Dictionary&lt;int, CameraData&gt; and for types derived from it.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(Dictionary<int, CameraData>).IsAssignableFrom(objectType);
        }
        
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dictionary = (Dictionary<int, CameraData>)value;
            // Only the values are written; on read, each key is recovered from the camera's id.
            serializer.Serialize(writer, dictionary.Values);
        }
        
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var cameras = serializer.Deserialize<List<CameraData>>(reader);
            var dictionary = new Dictionary<int, CameraData>();
            
            foreach (var camera in cameras)
            {
                // Indexer assignment means a repeated id keeps the last camera; an empty array
                // yields an empty dictionary.
                dictionary[camera.id] = camera;
            }
            
            return dictionary;
        }
    }
}
