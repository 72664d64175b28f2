// Stand-in for Unity.Collections (Unity's native collections): the Allocator kinds that
// Netcode's buffers take. Memory here is managed, so the kind changes nothing.
namespace Unity.Collections
{
    public enum Allocator
    {
        Temp,
        Persistent,
    }
}
