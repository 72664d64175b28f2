/*
 * Registers the client orchestrator as a singleton entry point, resolvable as IClientOrchestrator,
 * and passes it the client's three initialization order lists from InitializationList.
 */
using Dalvovo.Application.Core;
using VContainer.Unity;
using VContainer;

namespace Dalvovo.Application.PS.Client.Core
{
    public class ClientInstaller : InstallerComponent
    {
        public override void Install(IContainerBuilder builder)
        {
            // Each WithParameter binds by constructor parameter name, so these strings must match
            // the ClientOrchestrator constructor's parameter names.
            builder.RegisterEntryPoint<ClientOrchestrator>(Lifetime.Singleton).
                    As<IClientOrchestrator>()
                    .WithParameter("preHookInitializationOrder", InitializationList.clientPreHooksInitializationOrder)
                    .WithParameter("postHookInitializationOrder", InitializationList.clientPostHooksInitializationOrder)
                    .WithParameter("initializationServiceOrder", InitializationList.clientInitializationOrder);
        }
    }
}
