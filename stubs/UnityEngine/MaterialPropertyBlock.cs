// Stand-in for UnityEngine.MaterialPropertyBlock (Unity engine): per-renderer values that
// override a material slot's own (Renderer.Get/SetPropertyBlock).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public bool isEmpty => Values.Count == 0;

        public void SetFloat(string name, float value) => Values[name] = value;
        public void SetVector(string name, Vector4 value) => Values[name] = value;
        public void SetColor(string name, Color value) => Values[name] = value;
        public float GetFloat(string name) => Values.TryGetValue(name, out var value) && value is float f ? f : 0f;
        public Color GetColor(string name) => Values.TryGetValue(name, out var value) && value is Color c ? c : default;
        public Vector4 GetVector(string name) => Values.TryGetValue(name, out var value) && value is Vector4 v ? v : default;
        public void Clear() => Values.Clear();

        /// <summary>The values, "name=value" each.</summary>
        public override string ToString() => string.Join(" ", Values.Select(pair => $"{pair.Key}={pair.Value}"));
    }
}
