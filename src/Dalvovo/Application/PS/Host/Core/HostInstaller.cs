/*
 * Registers the host orchestrator as a singleton entry point, so VContainer runs its entry-point
 * callbacks when the host scope is built, and exposes it as IHostOrchestrator; the three orders
 * come from InitializationList's host lists.
 */
using Dalvovo.Application.Core;
using VContainer.Unity;
using VContainer;

namespace Dalvovo.Application.PS.Host.Core
{
    /// <summary>
    /// The host orchestrator receives its hook and service orders by constructor parameter name.
    /// </summary>
    public class HostInstaller : InstallerComponent
    {
        public override void Install(IContainerBuilder builder)
        {
            builder.RegisterEntryPoint<HostOrchestrator>(Lifetime.Singleton)
                    .As<IHostOrchestrator>()
                    .WithParameter("preHookInitializationOrder", InitializationList.hostPreHooksInitializationOrder)
                    .WithParameter("postHookInitializationOrder", InitializationList.hostPostHooksInitializationOrder)
                    .WithParameter("initializationServiceOrder", InitializationList.hostInitializationOrder);
        }
    }
}
