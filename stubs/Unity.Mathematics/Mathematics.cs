// Stand-in for Unity.Mathematics (Unity's maths package): float3, converted from
// UnityEngine.Vector3, and math.clamp.
namespace Unity.Mathematics
{
    public struct float3
    {
        public float x, y, z;

        public float3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static implicit operator float3(UnityEngine.Vector3 v) => new float3(v.x, v.y, v.z);
        public override string ToString() => $"float3({x}f, {y}f, {z}f)";
    }

    public static class math
    {
        public static int clamp(int x, int a, int b) => x < a ? a : x > b ? b : x;
    }
}
