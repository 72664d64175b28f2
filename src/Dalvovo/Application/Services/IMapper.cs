using UnityEngine;
using Rewired;

namespace Dalvovo.Application.Services
{
  /// <summary>
  /// Maps input to behaviour after being initialised with an input source.
  /// </summary>
  public interface IMapper
  {
    #region METHODS

    //Initialize the mapper obj InputService is the new way 
    void Initialize(IInputService inputServices);

    //Still( temporary) here to compatible other classes that we arent refactored yet!
    void Initialize(RewiredInputService rewireInputSystem);

    /// <summary>
    /// Checks the current mapping.
    /// </summary>
    void MapCheck();

        #endregion METHODS
    }
}
