/*
 * Looks up prefabs in a serialized list of identities. It has nothing to load, so it reports ready
 * as soon as it is initialized.
 */
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Application.Services;
using UnityEngine;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// Finds a registered prefab by its GUID within one registry type.
    /// </summary>
    public class RegistryService : BaseMonoService, IRegistryService
    {
        [SerializeField] private List<RegistrableIdentity> _registry = new List<RegistrableIdentity>();

        public override void Initialize()
        {
            RaiseServiceReady(this);
        }

        public override void Shutdown()
        {
        }

        public GameObject GetGameObjectByGUID(string guid, RegistryType type)
        {
            // The first match in list order wins. No match returns null, and so does a GUID that
            // is listed only under another registry type.
            return _registry.FirstOrDefault(identity => identity.GUID == guid && identity.IsRegisteredOnType(type))?.gameObject;
        }
    }
}
