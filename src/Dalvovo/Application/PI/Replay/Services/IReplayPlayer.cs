/*
 * Declares the internal playback contract: a player is set up from a binary reader and a last
 * frame index, then played, rewound, paused and unpaused.
 */
using System.IO;
using UnityEngine;

namespace Dalvovo.Application.PI.Replay.Services
{
    internal interface IReplayPlayer
    {
        void InitPlayer(BinaryReader reader, int lastReplayIndex);
        void Play(int index);
        void RewindTo(int index);
        void Pause();
        void Unpause();
    }
}
