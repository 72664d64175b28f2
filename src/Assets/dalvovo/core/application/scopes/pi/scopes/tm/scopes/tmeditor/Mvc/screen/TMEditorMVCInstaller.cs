using Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc.screen;
using VContainer;
using VContainer.Unity;

namespace Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc.screen
{
    public class TMEditorMVCInstaller : InstallerComponent
    {
        public override void Install(IContainerBuilder builder)
        {
            // A single shared instance, registered as itself and as its interfaces. The controller
            // and anything resolving ITMEditorModel or IHook get the same object.
            builder.Register<TMEditorModel>(Lifetime.Singleton).AsImplementedInterfaces().AsSelf();
            builder.Register<TMEditorController>(Lifetime.Singleton).AsSelf();
        }
    }
}
