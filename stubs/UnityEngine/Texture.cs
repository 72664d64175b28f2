// Stand-in for UnityEngine.Texture and Texture2D (Unity engine): image assets, only referenced
// (as material values and dictionary keys); their pixels are not kept.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }
}
