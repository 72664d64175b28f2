using System.IO;
using Dalvovo.Application.Services;
using Dalvovo.Simulation.Engine.Trace.Logger;
using UnityEngine;
using UnityEngine.Assertions;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// Only one replay file is open at a time; the data reader is meant for use between
    /// LoadReplayFile and CloseReplayFile.
    /// </summary>
    public interface IReplayFileManager
    {
        /// <summary>
        /// Returns false when the file could not be loaded.
        /// </summary>
        public bool LoadReplayFile(string filePath);
        public void CloseReplayFile();
        public BinaryReader GetReplayDataReader();
        public string GetLastReplayFilePath();
    }
}
