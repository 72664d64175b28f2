// Stand-in for Unity Netcode's (Unity.Netcode) FastBufferWriter.WriteValueSafe overload for
// INetworkSerializable values: the value writes itself through its NetworkSerialize, as
// WriteNetworkSerializable does.
namespace Unity.Netcode
{
    public static class FastBufferWriterNetworkSerializable
    {
        public static void WriteValueSafe<T>(this FastBufferWriter writer, in T value) where T : INetworkSerializable
            => writer.WriteNetworkSerializable(value);
    }
}
