// Stand-in for UnityEngine.Material (Unity engine): a shader with the property values and
// keywords set on it. Nothing is drawn, so the values are only kept; a property exists when the
// shader declares it or a value was set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly HashSet<string> _keywords = new HashSet<string>();

        public Shader shader { get; set; }

        private Material() { }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name;
        }

        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Color color
        {
            get => _values.TryGetValue("_Color", out var value) ? (Color)value : Color.white;
            set => _values["_Color"] = value;
        }

        public bool HasProperty(string name) => _values.ContainsKey(name) || (shader != null && shader.Declares(name));

        public void SetTexture(string name, Texture value) => _values[name] = value;
        public Texture GetTexture(string name) => _values.TryGetValue(name, out var value) ? value as Texture : null;

        public void EnableKeyword(string keyword) => _keywords.Add(keyword);
        public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);

        /// <summary>Takes the other material's shader, values and keywords.</summary>
        public void CopyPropertiesFromMaterial(Material mat)
        {
            shader = mat.shader;
            _values.Clear();
            foreach (var pair in mat._values) _values[pair.Key] = pair.Value;
            _keywords.Clear();
            _keywords.UnionWith(mat._keywords);
        }
    }
}
