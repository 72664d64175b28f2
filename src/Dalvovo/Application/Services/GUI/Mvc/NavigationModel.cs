/*
 * Tracks the current screen and turns back and next requests into signals that the matching
 * ScreenView acts on.
 */
using Dalvovo.Application.Managers.Mvc;

namespace Dalvovo.Application.Services.GUI.Mvc
{
    public class NavigationModel
    {
        private readonly ScreenViewDatabase _screenViewDatabase;

        private ScreenView _currentScreen;

        public NavigationModel(ScreenViewDatabase screenViewDatabase)
        {
            _screenViewDatabase = screenViewDatabase;
        }

        public void SetScreen(ScreenEnum screen)
        {
            // Stores the database's entry for the enum, so AllowBack and AllowNext below come from
            // that entry's serialized targets; an enum missing from the database stores null.
            _currentScreen = _screenViewDatabase.GetScreenView(screen);
        }

        /// <summary>
        /// SetScreen must have stored a screen first, or reading _currentScreen throws a
        /// NullReferenceException. The dispatched enum lets only the current screen view react.
        /// </summary>
        public void GoBackScreen()
        {
            if (!_currentScreen.AllowBack)
            {
                return;
            }

            SignalHub.GetSignal<GoBackScreenSignal>().Dispatch(_currentScreen.ScreenEnum);
        }

        public void GoForwardScreen()
        {
            if (!_currentScreen.AllowNext)
            {
                return;
            }

            SignalHub.GetSignal<GoForwardScreenSignal>().Dispatch(_currentScreen.ScreenEnum);
        }
    }
}
