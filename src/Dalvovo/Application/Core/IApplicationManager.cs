/*
 * Exposes application info and the profile mode, which is NONE, PS or PI.
 */
namespace Dalvovo.Application.Core
{
    public enum ProfileType
    {
        NONE,
        PS,
        PI,
    }

    public interface IApplicationManager
    {
        ApplicationInfo Info { get; }
        ProfileType ProfileMode { get; }
    }
}
