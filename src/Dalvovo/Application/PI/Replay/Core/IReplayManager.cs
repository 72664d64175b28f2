/*
 * Declares the replay manager as a VContainer initializable that exposes replay information and no
 * other members.
 */
using VContainer.Unity;
using VContainer;
using Dalvovo.Application.Managers.Session;
using UnityEngine;
using Dalvovo.Application.PI.Instructor.Services;
using Newtonsoft.Json;
using Dalvovo.Application.Configuration;
using Cysharp.Threading.Tasks;

namespace Dalvovo.Application.PI.Replay.Core
{
    public interface IReplayManager : IInitializable
    {
        public ReplayInfo Info { get; }


    }
}
