using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.Mvc
{
    public class PIMvcInstaller : InstallerComponent
    {
        public override void Install(IContainerBuilder builder)
        {
            // Registered as itself and through its interfaces, so it resolves as the hook and as
            // the controller's model.
            builder.Register<PIModel>(Lifetime.Singleton).AsImplementedInterfaces().AsSelf();
            builder.Register<PIController>(Lifetime.Singleton).AsSelf();
        }
    }
}
