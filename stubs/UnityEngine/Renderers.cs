// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, Terrain and TerrainData
// (Unity engine): nothing is drawn, so a renderer's world bounds and a terrain's size are plain
// values set on the object (a renderer's kept by its clones). A renderer keeps its material
// slots (sharedMaterials; "materials" gives the renderer its own copies on first use, as Unity
// does) and a property block per slot.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Bounds m_Bounds;
        [SerializeField] private Material[] m_Materials = new Material[0];
        private readonly Dictionary<int, Dictionary<string, object>> _blocks = new Dictionary<int, Dictionary<string, object>>();
        private bool _ownMaterials;

        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }
        public int rendererPriority { get; set; }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = (Material[])(value ?? new Material[0]).Clone();
        }

        public Material[] materials
        {
            get
            {
                if (!_ownMaterials)
                {
                    m_Materials = m_Materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    _ownMaterials = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = (Material[])(value ?? new Material[0]).Clone();
                _ownMaterials = true;
            }
        }

        /// <summary>The first material; setting it makes it the only one.</summary>
        public Material material
        {
            get => materials.FirstOrDefault();
            set => materials = new[] { value };
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            properties.Clear();
            if (_blocks.TryGetValue(materialIndex, out var values))
                foreach (var pair in values) properties.Values[pair.Key] = pair.Value;
        }

        /// <summary>Sets the slot's block (a copy of it); null removes it.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            if (properties == null) _blocks.Remove(materialIndex);
            else _blocks[materialIndex] = new Dictionary<string, object>(properties.Values);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    public class TerrainData : Object
    {
        public Vector3 size { get; set; }
    }
}
