/*
 * Exposes a read-only name; ChangeName is the declared way to alter it.
 */
namespace Dalvovo.Application.PI.TM.Mvc.ExerciseElements
{
  public interface INameProperty
  {
    string Name { get; }

    void ChangeName(string name);
  }
}
