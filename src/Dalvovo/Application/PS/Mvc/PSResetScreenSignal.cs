/*
 * Signal with no data that PSModel.Shutdown dispatches to reset the PS screen.
 */
using Dalvovo.Application.Managers.Mvc;

namespace Dalvovo.Application.PS.Mvc
{
    public class PSResetScreenSignal : Signal
    {
    }
}
