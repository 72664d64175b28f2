using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.Services.GUI.Mvc;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.Services.GUI
{
    /// <summary>
    /// Shows the scope's screen when the scope is built, in place of the screen shown before it.
    /// The screen goes when the next screen is shown.
    /// </summary>
    public class SceneGUIService : IInitializable
    {
        private readonly AbstractGUIScreen _screen;
        private readonly IObjectResolver _resolver;

        public SceneGUIService(AbstractGUIScreen screen, IObjectResolver resolver)
        {
            _screen = screen;
            _resolver = resolver;
        }

        public void Initialize()
        {
            var screen = _resolver.Instantiate(_screen);
            screen.Initialize();
            SignalHub.GetSignal<SwapScreenViewSignal>().Dispatch(screen);
        }
    }
}
