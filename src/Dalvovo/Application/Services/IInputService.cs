using System;

//This service was create to avoid direct dependency with the rewired input system

namespace Dalvovo.Application.Services
{
  /// <summary>
  /// Input access by Rewired action id. It adapts to the mode set through SetExecutionMode.
  /// </summary>
  public interface IInputService : IGlobalService
  {
    #region METHODS
    /// <summary>
    /// Set the execution mode for the input service, all actions from this instance will adapt to the execution mode defined in this case the methods will return
    /// the input on this specific slot
    /// </summary>
    /// <param name="mode"></param>
    void SetExecutionMode(PI.Core.PIMode mode);

    /// <summary>
    /// Action ids come from RewiredActions.
    /// </summary>
    bool GetButton(int actionButton);

    bool GetButtonUp(int actionButton);

    bool GetButtonDown(int actionButton);

    /// <summary>
    /// Time the button has been held.
    /// </summary>
    double GetButtonTimePressed(int actionButton);

    /// <summary>
    /// Code that returns if a specific button was pressed in this update and lasted above the max time.
    /// </summary>
    /// <param name="actionId">Id of the rewired action.</param>
    /// <param name="time">Time threshold.</param>
    /// <param name="maxTime">Max value the for time value.</param>
    /// <returns>True if button pressed up and and time still inside threshold.</returns>
    bool GetButtonTimedPressUp(int actionId, float time,float maxTime);

    /// <summary>
    /// Code that returns if a specific button was pressed on this update and lasted above the threshold.
    /// </summary>
    /// <param name="actionId">Id of the rewired action.</param>
    /// <param name="pressedTime">Time the button must be pressed to return true.</param>
    /// <returns>True if button press up and pressed time parameter is greater than time pressed </returns>
    bool GetButtonTimedPressDown(int actionId, float pressedTime);

    /// <summary>
    /// Code that returns if a specific button still pressed and lasted above the threshold.
    /// </summary>
    /// <param name="actionId">Id of the rewired action.</param>
    /// <param name="pressedTime">Time the button must be pressed to return true.</param>
    bool GetButtonTimedPress(int actionId, float pressedTime);

    /// <summary>
    /// Analog value of the action.
    /// </summary>
    public float GetAxis(int actionAxis);

    /// <summary>
    /// Callbacks receive Rewired input events for the given action id.
    /// </summary>
    void SubscribeAxis(Action<InputEventData> callback, int action);

    void SubscribeButtonPressed(Action<InputEventData> callback, int action);

    void SubscribeButtonReleased(Action<InputEventData> callback, int action);

    /// <summary>
    /// The callback and action must match the subscription for it to be removed.
    /// </summary>
    void UnsubscribeAxis(Action<InputEventData> callback, int action);

    void UnsubscribeButtonPressed(Action<InputEventData> callback, int action);

    void UnsubscribeButtonReleased(Action<InputEventData> callback, int action);
    #endregion METHODS

  }
}
