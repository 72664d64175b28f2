// Stand-in for UnityEngine.Shader (Unity engine): a named shader (an asset file giving "name")
// and the properties it declares; a texture property also declares its "<name>_ST"
// tiling/offset vector, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        [SerializeField] private List<string> _properties = new List<string>();

        /// <summary>A shader found by name has the main colour of the lit shaders.</summary>
        public static Shader Find(string name) => new Shader { name = name, _properties = { "_Color" } };

        internal bool Declares(string property)
            => _properties.Contains(property) || (property.EndsWith("_ST") && _properties.Contains(property.Substring(0, property.Length - 3)));
    }
}
