// Stand-in for UnityEngine.Renderer, Terrain and TerrainData (Unity engine): nothing is drawn,
// so a renderer's world bounds and a terrain's size are plain values set on the object.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Bounds bounds { get; set; }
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
