/*
 * Exposes a read-only Quaternion rotation that is replaced through ChangeRotation rather than a
 * setter.
 */
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseElements
{
  public interface IRotationProperty
  {
    Quaternion Rotation { get; }

    void ChangeRotation(Quaternion rotation);
  }
}
