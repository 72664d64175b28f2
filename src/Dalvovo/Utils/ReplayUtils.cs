using Dalvovo.Application.PI.Replay.Services;
using UnityEngine;

namespace Dalvovo.Utils
{
    public static class ReplayUtils
    {
        /// <summary>
        /// An object the replay records: one whose identity is registered on the replay registry.
        /// </summary>
        public static bool IsReplayObject(GameObject gameObject)
        {
            return gameObject.TryGetComponent(out RegistrableIdentity identity) && identity.IsRegisteredOnType(RegistryType.Replay);
        }
    }
}
