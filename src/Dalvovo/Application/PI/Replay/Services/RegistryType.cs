/*
 * Lists registry kinds; None is zero, so an unset value reads as None.
 */
namespace Dalvovo.Application.PI.Replay.Services
{
    public enum RegistryType
    {
        None,
        Replay,
    }
}
