// Stand-in for the serialization of Unity Netcode for GameObjects (Unity.Netcode):
// FastBufferWriter/Reader, BufferSerializer and INetworkSerializable. Bytes are really written
// and read: values little-endian in their memory layout, strings as a uint32 count followed by
// UTF-16 code units (one byte each with oneByteChars). A buffer is a handle: copies of the
// struct share it, as Netcode's do.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Unity.Collections;

namespace Unity.Netcode
{
    public interface INetworkSerializable
    {
        void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter;
    }

    public interface IReaderWriter
    {
        void SerializeValue(ref string s, bool oneByteChars = false);
        void SerializeValue<T>(ref T value) where T : unmanaged;
    }

    public struct BufferSerializer<TReaderWriter> where TReaderWriter : IReaderWriter
    {
        private TReaderWriter _implementation;

        public BufferSerializer(TReaderWriter implementation) { _implementation = implementation; }

        public void SerializeValue(ref string s, bool oneByteChars = false) => _implementation.SerializeValue(ref s, oneByteChars);
        public void SerializeValue<T>(ref T value) where T : unmanaged => _implementation.SerializeValue(ref value);
    }

    public struct FastBufferWriter : IDisposable
    {
        private sealed class Buffer
        {
            public readonly List<byte> Bytes = new List<byte>();
            public int MaxSize;
        }

        private readonly Buffer _buffer;

        public FastBufferWriter(int size, Allocator allocator, int maxSize = -1)
        {
            _buffer = new Buffer { MaxSize = Math.Max(size, maxSize) };
        }

        public int Length => _buffer.Bytes.Count;

        private void Append(ReadOnlySpan<byte> bytes)
        {
            if (_buffer.Bytes.Count + bytes.Length > _buffer.MaxSize)
                throw new OverflowException("Writing past the end of the buffer");
            foreach (var b in bytes) _buffer.Bytes.Add(b);
        }

        public void WriteValueSafe<T>(in T value) where T : unmanaged
        {
            var copy = value;
            Append(MemoryMarshal.AsBytes(MemoryMarshal.CreateReadOnlySpan(ref copy, 1)));
        }

        public void WriteValueSafe(string s, bool oneByteChars = false)
        {
            WriteValueSafe((uint)s.Length);
            if (oneByteChars) foreach (var c in s) WriteByteSafe((byte)c);
            else Append(MemoryMarshal.AsBytes(s.AsSpan()));
        }

        public void WriteByteSafe(byte value) => Append(new[] { value });

        public struct ForNetworkSerializable { }

        public void WriteValueSafe<T>(in T value, ForNetworkSerializable unused = default) where T : INetworkSerializable
            => WriteNetworkSerializable(value);

        public void WriteNetworkSerializable<T>(in T value) where T : INetworkSerializable
        {
            var copy = value;
            copy.NetworkSerialize(new BufferSerializer<Writer>(new Writer(this)));
        }

        public byte[] ToArray() => _buffer.Bytes.ToArray();

        /// <summary>
        /// Dispose does nothing here, so the bytes stay readable afterwards. In Netcode, Dispose
        /// frees the native buffer, and the writer is not to be used after that.
        /// </summary>
        public void Dispose() { }

        internal readonly struct Writer : IReaderWriter
        {
            private readonly FastBufferWriter _writer;
            public Writer(FastBufferWriter writer) { _writer = writer; }
            public void SerializeValue(ref string s, bool oneByteChars = false) => _writer.WriteValueSafe(s, oneByteChars);
            public void SerializeValue<T>(ref T value) where T : unmanaged => _writer.WriteValueSafe(value);
        }
    }

    public struct FastBufferReader : IDisposable
    {
        private sealed class Buffer
        {
            public byte[] Bytes;
            public int Position;
        }

        private readonly Buffer _buffer;

        public FastBufferReader(ArraySegment<byte> buffer, Allocator allocator, int length = -1, int offset = 0)
        {
            var bytes = new byte[length < 0 ? buffer.Count - offset : length];
            Array.Copy(buffer.Array, buffer.Offset + offset, bytes, 0, bytes.Length);
            _buffer = new Buffer { Bytes = bytes };
        }

        public FastBufferReader(byte[] buffer, Allocator allocator, int length = -1, int offset = 0)
            : this(new ArraySegment<byte>(buffer), allocator, length, offset) { }

        private ReadOnlySpan<byte> Take(int count)
        {
            if (_buffer.Position + count > _buffer.Bytes.Length)
                throw new OverflowException("Reading past the end of the buffer");
            var span = new ReadOnlySpan<byte>(_buffer.Bytes, _buffer.Position, count);
            _buffer.Position += count;
            return span;
        }

        public void ReadValueSafe<T>(out T value) where T : unmanaged
            => value = MemoryMarshal.Read<T>(Take(Unsafe.SizeOf<T>()));

        public void ReadValueSafe(out string s, bool oneByteChars = false)
        {
            ReadValueSafe(out uint length);
            s = oneByteChars
                ? Encoding.Latin1.GetString(Take((int)length))
                : new string(MemoryMarshal.Cast<byte, char>(Take((int)length * 2)));
        }

        public void ReadByteSafe(out byte value) => value = Take(1)[0];

        public void ReadNetworkSerializable<T>(out T value) where T : INetworkSerializable, new()
        {
            value = new T();
            value.NetworkSerialize(new BufferSerializer<Reader>(new Reader(this)));
        }

        /// <summary>
        /// As with the writer, Dispose does nothing here, while Netcode frees the reader's native
        /// copy of the bytes.
        /// </summary>
        public void Dispose() { }

        internal readonly struct Reader : IReaderWriter
        {
            private readonly FastBufferReader _reader;
            public Reader(FastBufferReader reader) { _reader = reader; }
            public void SerializeValue(ref string s, bool oneByteChars = false) => _reader.ReadValueSafe(out s, oneByteChars);
            public void SerializeValue<T>(ref T value) where T : unmanaged => _reader.ReadValueSafe(out value);
        }
    }
}
