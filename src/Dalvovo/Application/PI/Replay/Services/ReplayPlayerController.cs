/*
 * Rebuilds the replay players for one spawned GameObject by reading that object's section from the
 * shared reader. It then forwards playback commands to each of those players.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.Replay.Services
{
    internal class ReplayPlayerController
    {
        public GameObject ReplayGo { get; private set; }
        private List<IReplayPlayer> _players= new List<IReplayPlayer>();
        public ReplayPlayerController(GameObject instance, IObjectResolver objectResolver, BinaryReader reader,int lastReplayIndex)
        {
            this.ReplayGo = instance;
            // Reading happens in the constructor, so the reader must be at the start of this
            // object's section. Controllers must therefore be created in the order their sections
            // were written.
            this.LoadGameObject(reader, objectResolver,lastReplayIndex);
        }

        private void LoadGameObject(BinaryReader reader, IObjectResolver objectResolver,int lastReplayIndex)
        {
            // Reads Int16 recorder IDs until END_GAMEOBJECT. After each ID, the matching player
            // consumes its own data, leaving the reader at the next ID.
            for (var recorderID = (RecorderID)reader.ReadInt16(); recorderID != RecorderID.END_GAMEOBJECT;
                 recorderID = (RecorderID)reader.ReadInt16())
            {
                //Player
                var player = ReplayResolver.PlayerResolve(ReplayGo, recorderID, objectResolver);
                // Each player also receives the last frame index, which can serve as the upper
                // bound for its data.
                player.InitPlayer(reader,lastReplayIndex);
                _players.Add(player);
            }
        }
        
        internal void Play(int index)
        {
            foreach (var replayPlayer in _players)
            {
                replayPlayer.Play(index);
            }
        }

        internal void RewindTo(int index)
        {
            foreach (var replayPlayer in _players)
            {
                replayPlayer.RewindTo(index);
            }
        }

        internal void Pause()
        {
            foreach (var replayPlayer in _players)
            {
                replayPlayer.Pause();
            }
        }

        internal void Unpause()
        {
            foreach (var replayPlayer in _players)
            {
                replayPlayer.Unpause();
            }
        }
    }
}
