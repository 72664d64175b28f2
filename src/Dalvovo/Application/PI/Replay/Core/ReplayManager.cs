/*
 * Loads replay settings from XML under the application data path and falls back to defaults if
 * parsing fails. It then opens the configured replay file through IReplayFileManager and reads the
 * header. This leaves the shared reader positioned at the session data, where ReplayService
 * continues reading. A missing file raises a PI error through IErrorManager. Any exception while
 * reading the header is only logged.
 */
using System;
using System.IO;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.PI.Replay.Services;
using Dalvovo.Utils;
using UnityEngine;
using VContainer.Unity;

namespace Dalvovo.Application.PI.Replay.Core
{

    public class ReplayManager : IReplayManager, IInitializable
    {
        private const string _PATH = "/configuration/application/ReplayInfo.xml";
        public ReplayInfo Info { get; private set; } 
        private readonly IReplayFileManager _replayFileManager;
        private readonly IErrorManager _errorManager;
        
        public ReplayManager(IReplayFileManager replayFileManager,IErrorManager errorManager)
        {
            _replayFileManager = replayFileManager;
            _errorManager = errorManager;
        }
        
        public void Initialize()
        {
            try
            {
                // dataPath plus the constant gives the config file path under the application's
                // data folder.
                Info = XMLUtils.ParseMessageFromFile<ReplayInfo>(UnityEngine.Application.dataPath + _PATH);
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to load file: /configuration/application/ReplayInfo.xml " + e.Message);
                // A fresh ReplayInfo means FilePath falls back to its built-in default.
                Info = new ReplayInfo();
            }
            
            try
            {
                if (!_replayFileManager.LoadReplayFile(Info.FilePath))
                {
                    // Execution continues after the error. The reader is then null, so reading the
                    // header throws, and the catch below logs the failure.
                    _errorManager.RaiseError((int)ErrorSystem.PI, (int)ErrorType.ReplayFileNotExist, $"Replay file not found: {Info.FilePath}");
                }
                
                LoadDefaultData();
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to load file: "+this.Info.FilePath+" " + e.Message);
            }
        }

        private void LoadDefaultData()
        {
            var binaryReader = _replayFileManager.GetReplayDataReader();
            // The order matches RecordService.WriteInitialData. Reading the header consumes
            // exactly what WriteHeader wrote, so the reader stays aligned with the file.
            ReadHeader(binaryReader);
            ReadSessionInfo(binaryReader);
        }
        
        private void ReadHeader(BinaryReader binaryReader)
        {
            // RecordService.WriteHeader writes -1 as the first Int32. Any other value only logs a
            // warning, and reading continues anyway.
            if (binaryReader.ReadInt32() != -1) Debug.LogWarning("");
            // The date and time strings are read only to advance the stream; their values are
            // discarded.
            binaryReader.ReadString(); //date 
            binaryReader.ReadString(); //time
        }

        private void ReadSessionInfo(BinaryReader binaryReader)
        {
        }
    }
}
