/*
 * Declares a global service that finds a GameObject by its GUID string and registry type.
 */
using Dalvovo.Application.Services;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Dalvovo.Application.PI.Replay.Services
{
    public interface IRegistryService : IGlobalService
    {
        public GameObject GetGameObjectByGUID(string guid, RegistryType type);
    }
}
