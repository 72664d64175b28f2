using Dalvovo.Application.Configuration.Settings.Launcher;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Api;
using Dalvovo.Application.Services;
using Dalvovo.Architecture.Configuration;
using UnityEngine;
using VContainer;
namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// PLAY and PAUSE are the only replay states; PLAY is the zero value.
    /// </summary>
    public enum MODE
    {
        PLAY,
        PAUSE,
    }

    /// <summary>
    /// Plays a recording; OnProgress reports the position while it plays.
    /// </summary>
    public interface IReplayService : ISimulationService
    {
        public event System.Action OnPlay;
        public event System.Action OnPause;
        public event ReplayProgress OnProgress;
        public MODE Status { get; }

        public void Play();
        /// <summary>
        /// Starts from the given frame, which must be no greater than LastIndex.
        /// </summary>
        public void Play(int index);
        public void PauseReplay();
        /// <summary>
        /// Moves to the frame without changing whether the replay is playing or paused.
        /// </summary>
        public void GoToIndex(int index);

        /// <summary>
        /// When true, playback starts again from the beginning after the last frame.
        /// </summary>
        public bool EnableLoop { get; set; }
        /// <summary>
        /// Both times are in seconds of real time: the whole recording, and the point reached in
        /// playback.
        /// </summary>
        public float RealtimeRecorded { get; }
        public float CurrentRealtime { get; }

        public int LastIndex { get; }
    }

}
