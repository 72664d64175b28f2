using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// Records one replay object with the recorders that apply to it, and writes its section of
    /// the replay file: the object's GUID, then for each recorder its ID, the length of its data
    /// and the data, then END_GAMEOBJECT. ReplayPlayerController reads the section back.
    /// </summary>
    public class RecordController
    {
        public GameObject RecordGo { get; }
        private readonly string _guid;
        private readonly List<IRecorder> _recorders = new List<IRecorder>();

        public RecordController(GameObject instance, IObjectResolver objectResolver)
        {
            RecordGo = instance;
            _guid = instance.GetComponent<RegistrableIdentity>().GUID;
            ReplayResolver.RecordResolve(instance, objectResolver);
            _recorders.AddRange(instance.GetComponents<IRecorder>());
        }

        public void StartRecording()
        {
            foreach (var recorder in _recorders)
                recorder.StartRecording();
        }

        public void StopRecording()
        {
            foreach (var recorder in _recorders)
                recorder.StopRecording();
        }

        /// <summary>
        /// A destroyed object records no more frames; its section keeps the frames it had.
        /// </summary>
        public void Record(int frameIndex)
        {
            if (RecordGo == null)
                return;

            foreach (var recorder in _recorders)
                recorder.Record(frameIndex);
        }

        public void SaveToBinary(BinaryWriter writer)
        {
            writer.Write(_guid);
            foreach (var recorder in _recorders)
            {
                writer.Write((short)recorder.ID);
                writer.Write((int)recorder.RecordStream.Length);
                writer.Write(recorder.RecordStream.ToArray());
            }
            writer.Write((short)RecorderID.END_GAMEOBJECT);
        }
    }
}
