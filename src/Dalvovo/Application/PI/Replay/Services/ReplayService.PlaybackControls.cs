/*
 * Forwards each playback command to every controller in _replayPlayerControllers and raises the
 * matching event. Play unpauses the controllers only when coming from PAUSE, and calls StartPlay
 * only while _isPlaying is false. GoToIndex rewinds the controllers and moves _currentIndex, from
 * which CurrentRealtime is computed. StopReplay destroys the controllers' objects and empties the
 * list, so later commands reach no controller.
 */
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services;
using UnityEngine;
using VContainer;
namespace Dalvovo.Application.PI.Replay.Services
{
    public enum MODE
    {
        PLAY,
        PAUSE,
    }

    public interface IReplayService : ISimulationService
    {
        public event System.Action OnPlay;
        public event System.Action OnPause;
        public event ReplayProgress OnProgress;
        public MODE Status { get; }

        public void Play();
        public void Play(int index);
        public void PauseReplay();
        public void GoToIndex(int index);

        public bool EnableLoop { get; set; }
        public float RealtimeRecorded { get; }
        public float CurrentRealtime { get; }

        public int LastIndex { get; }
    }

    /// <summary>
    /// The playback controls over the frames the replay's objects were loaded with.
    /// </summary>
    public partial class ReplayService
    {
        /// <summary>
        /// Starts at 1. For example, index 50 with a recorded step of 0.02 gives a CurrentRealtime
        /// of 1.0.
        /// </summary>
        private int _currentIndex = 1;
        private bool _isPlaying;
        private float _recordedFixedDeltaTime;

        public event System.Action OnPlay;
        public event System.Action OnPause;
        public event ReplayProgress OnProgress;
        public MODE Status { get; private set; }
        public bool EnableLoop { get; set; }
        public float RealtimeRecorded { get; private set; }
        public float CurrentRealtime => _currentIndex * _recordedFixedDeltaTime;
        public int LastIndex => _lastReplayIndex;

        public void Play()
        {
            if (Status == MODE.PAUSE)
                foreach (var controller in _replayPlayerControllers)
                    controller.Unpause();

            Status = MODE.PLAY;
            OnPlay?.Invoke();
            if (!_isPlaying)
                StartPlay();
        }

        /// <summary>
        /// Seeks first, so playback resumes from the rewound index after OnProgress has fired.
        /// </summary>
        public void Play(int index)
        {
            GoToIndex(index);
            Play();
        }

        /// <summary>
        /// Keeps the controllers, unlike StopReplay, so that Play can later unpause them.
        /// </summary>
        public void PauseReplay()
        {
            Status = MODE.PAUSE;
            foreach (var controller in _replayPlayerControllers)
                controller.Pause();
            OnPause?.Invoke();
        }

        /// <summary>
        /// Passes the index to the controllers without checking it against LastIndex, and leaves
        /// Status as it was.
        /// </summary>
        public void GoToIndex(int index)
        {
            _currentIndex = index;
            foreach (var controller in _replayPlayerControllers)
                controller.RewindTo(index);
            OnProgress?.Invoke(index);
        }

        /// <summary>
        /// Advances the controllers without updating _currentIndex, unlike GoToIndex.
        /// </summary>
        private void PlayFrame(int index)
        {
            foreach (var controller in _replayPlayerControllers)
                controller.Play(index);
            OnProgress?.Invoke(index);
        }

        /// <summary>
        /// Ends the playback and removes the replayed objects with the replay.
        /// </summary>
        private void StopReplay()
        {
            // Sets PAUSE without raising OnPause.
            Status = MODE.PAUSE;
            foreach (var controller in _replayPlayerControllers)
                Destroy(controller.ReplayGo);
            _replayPlayerControllers.Clear();
        }
    }
}
