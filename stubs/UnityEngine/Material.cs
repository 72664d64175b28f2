// Stand-in for UnityEngine.Material and Shader (Unity engine): nothing is drawn, so a shader is
// only its name and a material its shader and main colour, the one property it has ("_Color").
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
        }

        public bool HasProperty(string name) => name == "_Color";
    }
}
