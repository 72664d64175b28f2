using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// A player on a replayed object: reads the frames its recorder wrote (a length, then frame
    /// index and sample pairs) and shows a frame's sample when asked. Frames the object was not
    /// recorded in are left as they are.
    /// </summary>
    public abstract class BaseReplayPlayer<TSample> : MonoBehaviour, IReplayPlayer
    {
        private readonly Dictionary<int, TSample> _samples = new Dictionary<int, TSample>();

        public void InitPlayer(BinaryReader reader, int lastReplayIndex)
        {
            var end = reader.ReadInt32() + reader.BaseStream.Position;
            while (reader.BaseStream.Position < end)
            {
                var frameIndex = reader.ReadInt32();
                _samples[frameIndex] = ReadSample(reader);
            }
            OnInitPlayer();
        }

        public void Play(int index)
        {
            if (_samples.TryGetValue(index, out var sample))
                Apply(sample);
        }

        public void RewindTo(int index) => Play(index);

        public virtual void Pause()
        {
        }

        public virtual void Unpause()
        {
        }

        protected virtual void OnInitPlayer()
        {
        }

        protected abstract TSample ReadSample(BinaryReader reader);

        protected abstract void Apply(TSample sample);
    }
}
