/*
 * Pairs a recorder and a player for the object's world transform. Each frame, the recorder writes
 * seven floats: position x, y, z, then rotation x, y, z, w. The player reads them back in that
 * same order.
 */
using System.IO;
using UnityEngine;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// Records the object's world position and rotation.
    /// </summary>
    public class ReplayTransformRecorder : BaseRecorder
    {
        public override RecorderID ID => RecorderID.TRANSFORM;

        public override void DefaultConfiguration()
        {
        }

        /// <summary>
        /// Every object has a transform, so this recorder is always kept.
        /// </summary>
        public override bool ShouldAddRecorder() => true;

        /// <summary>
        /// Each frame is a 4-byte frame index followed by seven 4-byte floats, 32 bytes in all.
        /// </summary>
        protected override void WriteSample(BinaryWriter writer)
        {
            var position = transform.position;
            var rotation = transform.rotation;
            writer.Write(position.x);
            writer.Write(position.y);
            writer.Write(position.z);
            writer.Write(rotation.x);
            writer.Write(rotation.y);
            writer.Write(rotation.z);
            writer.Write(rotation.w);
        }
    }

    public class ReplayTransformPlayer : BaseReplayPlayer<(Vector3 position, Quaternion rotation)>
    {
        /// <summary>
        /// C# evaluates arguments left to right, so the reads follow the order in which WriteSample
        /// wrote the values.
        /// </summary>
        protected override (Vector3 position, Quaternion rotation) ReadSample(BinaryReader reader)
            => (new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()),
                new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()));

        protected override void Apply((Vector3 position, Quaternion rotation) sample)
            => transform.SetPositionAndRotation(sample.position, sample.rotation);
    }
}
