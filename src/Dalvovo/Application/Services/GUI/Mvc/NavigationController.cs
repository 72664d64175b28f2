/*
 * Forwards navigation requests from the navigation view to the NavigationModel unchanged.
 * NavigationInstaller registers both as singletons, so all callers share one model.
 */
namespace Dalvovo.Application.Services.GUI.Mvc
{
    public class NavigationController
    {
        private readonly NavigationModel _model;

        public NavigationController(NavigationModel model)
        {
            _model = model;
        }

        public void SetScreen(ScreenEnum screen)
        {
            _model.SetScreen(screen);
        }

        public void GoBackScreen()
        {
            _model.GoBackScreen();
        }

        public void GoForwardScreen()
        {
            _model.GoForwardScreen();
        }
    }
}
