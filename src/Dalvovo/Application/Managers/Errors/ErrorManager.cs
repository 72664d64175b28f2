using Dalvovo.Application.Services.GUI;
using UnityEngine;

namespace Dalvovo.Application.Managers.Errors
{
    /// <summary>
    /// Logs every error raised by the application and shows it as an error pop-up through the GUI
    /// service's pop-up path.
    /// </summary>
    public class ErrorManager : IErrorManager
    {
        public void RaiseError(int errGroup, int errCode, string exceptionMessage, string stackTrace = "")
        {
            Debug.LogError($"[Error {errGroup}.{errCode}] {exceptionMessage} {stackTrace}");

            var popUpData = new PopUpData();
            popUpData.Initialize($"Error {errGroup}.{errCode}", exceptionMessage, BUTTON_FLAGS.ACCEPT, false, 0f);
            IPopUpElement.onShowPopUp?.Invoke(popUpData);
        }
    }
}
