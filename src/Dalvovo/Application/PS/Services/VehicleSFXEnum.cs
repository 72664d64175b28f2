/*
 * Lists vehicle sound effect ids; None is zero and is the default for unset values.
 */
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
  public enum VehicleSFXEnum
  {
    None,
    SFX_8x8Dragon_Engine,
  }
}
