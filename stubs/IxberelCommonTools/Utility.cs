// Stand-in for the common tools library's ObjectUtility and MathUtility (IxberelCommonTools):
// a struct's bytes as laid out in memory, and an angle brought into -180..180 degrees.
using System;
using System.Runtime.InteropServices;

namespace IxberelCommonTools
{
    public static class ObjectUtility
    {
        public static byte[] GetBytesFromStruct<T>(T value) where T : struct
        {
            var bytes = new byte[Marshal.SizeOf<T>()];
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(value, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return bytes;
        }
    }

    public static class MathUtility
    {
        public static float ClampAngle(float angle)
        {
            angle %= 360f;
            if (angle > 180f) angle -= 360f;
            if (angle < -180f) angle += 360f;
            return angle;
        }
    }
}
