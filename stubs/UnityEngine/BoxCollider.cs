// Stand-in for UnityEngine.BoxCollider (Unity engine): a box collider's centre and size, in the
// object's own space.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
    }
}
