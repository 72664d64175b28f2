using System.IO;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// A recorder on a replay object. Each recorded frame is written to RecordStream as the frame
    /// index followed by the recorder's sample, so an object that joins a recording late, or
    /// leaves it early, keeps its frames in step with the others.
    /// </summary>
    public abstract class BaseRecorder : MonoBehaviour, IRecorder
    {
        private BinaryWriter _writer;

        public abstract RecorderID ID { get; }
        public MemoryStream RecordStream { get; private set; } = new MemoryStream();

        /// <summary>
        /// Adds the recorder to the object unless it is there already, and keeps it only when it
        /// has something to record on that object. Returns null when it is not kept.
        /// </summary>
        public static T AddRecorder<T>(GameObject go, IObjectResolver objectResolver) where T : BaseRecorder
        {
            var recorder = go.GetComponent<T>();
            if (recorder != null)
                return recorder;

            recorder = go.AddComponent<T>();
            objectResolver.Inject(recorder);
            recorder.DefaultConfiguration();
            if (recorder.ShouldAddRecorder())
                return recorder;

            DestroyImmediate(recorder);
            return null;
        }

        /// <summary>
        /// Finds what the recorder reads on its object.
        /// </summary>
        public abstract void DefaultConfiguration();

        public abstract bool ShouldAddRecorder();

        /// <summary>
        /// Starts an empty stream: a new recording holds only its own frames.
        /// </summary>
        public void StartRecording()
        {
            RecordStream = new MemoryStream();
            _writer = new BinaryWriter(RecordStream);
        }

        public void StopRecording()
        {
            _writer.Flush();
        }

        public void Record(int frameIndex)
        {
            _writer.Write(frameIndex);
            WriteSample(_writer);
        }

        protected abstract void WriteSample(BinaryWriter writer);
    }
}
