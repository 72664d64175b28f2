// Stand-in for UnityEngine.LineRenderer (Unity engine): nothing is drawn, so the renderer holds
// its points (resized with positionCount) and its width and space settings.
using System;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, value);
        }

        public float widthMultiplier { get; set; } = 1f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;

        /// <summary>Sets the first points, as many as given and the line holds.</summary>
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
    }
}
