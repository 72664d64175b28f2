namespace Dalvovo.Application.PI.TM.Mvc.ExerciseElements
{
    /// <summary>
    /// Base of the properties of an exercise element; what a property holds is given by the
    /// property interfaces it implements (name, visibility, position...).
    /// </summary>
    public abstract class ElementProperty
    {
    }
}
