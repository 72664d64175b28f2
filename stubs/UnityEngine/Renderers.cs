// Stand-in for UnityEngine.Renderer, Terrain and TerrainData (Unity engine): nothing is drawn,
// so a renderer's world bounds and a terrain's size are plain values set on the object (a
// renderer's kept by its clones), and a renderer's materials are only held.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Bounds m_Bounds;
        [SerializeField] private Material[] m_Materials = new Material[0];

        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }
        public Material[] materials { get => m_Materials; set => m_Materials = value; }
        public int rendererPriority { get; set; }

        /// <summary>The first material; setting it makes it the only one.</summary>
        public Material material
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set => m_Materials = new[] { value };
        }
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
