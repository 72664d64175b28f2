using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Application.Services.GUI.Mvc;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.Managers.Mvc
{
    /// <summary>
    /// Base of the models of a scope's screens. LoadScreen builds the screen through the scope's
    /// resolver, initializes it and announces it, all before it returns.
    /// </summary>
    public abstract class ScreenModel
    {
        protected readonly IObjectResolver _resolver;
        protected readonly IFlowManager _flowManager;
        private readonly ScreenViewDatabase _screenViewDatabase;

        protected ScreenModel(IObjectResolver resolver, IFlowManager flowManager, ScreenViewDatabase screenViewDatabase)
        {
            _resolver = resolver;
            _flowManager = flowManager;
            _screenViewDatabase = screenViewDatabase;
        }

        public abstract void Initialize();

        public void LoadScreen(ScreenEnum screen)
        {
            var screenPrefab = _screenViewDatabase.GetScreenView(screen);
            if (screenPrefab == null)
                return;

            var screenView = _resolver.Instantiate(screenPrefab);
            screenView.Initialize();
            SignalHub.GetSignal<SwapScreenViewSignal>().Dispatch(screenView);
        }

        public void ExitScope()
        {
            _flowManager.UpdateToPreviousScope();
        }
    }
}
