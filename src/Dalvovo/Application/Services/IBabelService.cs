/*
 * Reads a BabelSignal either as a button state or as a float value.
 */
using UnityEngine;

namespace Dalvovo.Application.Services
{
  public interface IBabelService : IGlobalService
  {
    bool GetButtonValue(BabelSignal signal);
    float GetValue(BabelSignal signal);
  }
}
