// Stand-in for UnityEngine.Matrix4x4 (Unity engine): a 4x4 matrix read and written by row and
// column.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        private System.Numerics.Matrix4x4 _m;

        public float this[int row, int column]
        {
            get => _m[row, column];
            set => _m[row, column] = value;
        }
    }
}
