/*
 * Exposes a read-only generic Value of type T that is replaced through ChangeValue.
 */
namespace Dalvovo.Application.PI.TM.Mvc.ExerciseElements
{
  public interface IProperty<T>
  {
    T Value { get;}

    void ChangeValue(T value);
  }
}
