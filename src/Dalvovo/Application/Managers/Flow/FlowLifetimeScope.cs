using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.Managers.Flow
{
    /// <summary>
    /// A lifetime scope whose registrations come from the InstallerComponents on its GameObject.
    /// Once built it registers itself with the IFlowRegistry it resolves, its own or a parent's.
    /// </summary>
    public class FlowLifetimeScope : LifetimeScope
    {
        protected bool _initialized;

        protected override void Configure(IContainerBuilder builder)
        {
            foreach (var installer in GetComponents<InstallerComponent>())
                installer.Install(builder);

            builder.RegisterBuildCallback(resolver => resolver.Resolve<IFlowRegistry>().RegistryScope(this));
            _initialized = true;
        }
    }
}
