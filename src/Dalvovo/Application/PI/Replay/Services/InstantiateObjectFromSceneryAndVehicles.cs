using System.IO;
using Dalvovo.Application.PI.Replay.Core;
using Dalvovo.Application.PS.Services;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// Spawns the objects of a replay file, in the order their sections were saved: each section
    /// starts with the GUID of the object's replay prefab, and the end-of-file marker follows the
    /// last one. The spawn event of the instantiate service lets the replay read the rest of each
    /// section before the next GUID is read.
    /// </summary>
    public static class InstantiateObjectFromSceneryAndVehicles
    {
        public static void LoadFromReader(BinaryReader reader)
        {
            var resolver = LifetimeScope.Find<ReplayLifetimeScope>().Container;
            var registryService = resolver.Resolve<IRegistryService>();
            var instantiateService = resolver.Resolve<IInstantiateService>();

            for (var guid = reader.ReadString(); guid != ReplayResolver.EndOfFile; guid = reader.ReadString())
                instantiateService.Create(registryService.GetGameObjectByGUID(guid, RegistryType.Replay), null);
        }
    }
}
