using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// Marks an object that a registry can find: its GUID and the registries it belongs to.
    /// </summary>
    public class RegistrableIdentity : MonoBehaviour
    {
        [SerializeField] private string _guid;
        [SerializeField] private List<RegistryType> _registryTypes = new List<RegistryType>();

        public string GUID => _guid;

        public bool IsRegisteredOnType(RegistryType type)
        {
            return _registryTypes.Contains(type);
        }
    }
}
