// Stand-in for UnityEngine.Sprite and SpriteRenderer (Unity engine): nothing is drawn, so a
// sprite is an asset with a name and the renderer holds the sprite and size it shows.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Vector2 size { get => m_Size; set => m_Size = value; }
    }
}
