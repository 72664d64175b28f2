// Stand-in for UnityEngine.Renderer and Terrain (Unity engine): what is drawn in a scene and
// the box it takes up. Engine scenes are blank here, so they hold none of them unless code
// adds them.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Bounds bounds { get; set; }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
    }

    public class TerrainData : Object
    {
        public Vector3 size;
    }
}
