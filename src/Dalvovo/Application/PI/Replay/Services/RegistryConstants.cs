/*
 * Holds two asset paths as string constants: one for the replay prefab registry and one for the
 * default network prefabs.
 */
namespace Dalvovo.Application.PI.Replay.Services
{
    public static class RegistryConstants
    {
        public const string REPLAYREGISTRYPATH = "Assets/dalvovo/core/application/scopes/pi/scopes/replay/services/RegistryService/ReplayPrefabRegistry.asset";
        public const string NETWORKREGISTRYPATH = "Assets/dalvovo/core/application/scopes/ps/services/networkService/data/DefaultNetworkPrefabs.asset";
    }
}
