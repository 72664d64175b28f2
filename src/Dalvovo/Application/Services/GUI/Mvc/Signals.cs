/*
 * Navigation signal types: one carries the new ScreenView, the others the enum of the screen asked
 * to move back or forward.
 */
using Dalvovo.Application.Managers.Mvc;

namespace Dalvovo.Application.Services.GUI.Mvc
{
    public class SwapScreenViewSignal : Signal<ScreenView>
    {
    }

    public class GoBackScreenSignal : Signal<ScreenEnum>
    {
    }

    public class GoForwardScreenSignal : Signal<ScreenEnum>
    {
    }
}
