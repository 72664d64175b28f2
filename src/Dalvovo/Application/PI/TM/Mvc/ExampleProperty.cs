/*
 * Element property holding a name and a visibility flag; both start null and false and change only
 * through ChangeName and ToggleVisibility, which assign the argument as given.
 */
using Dalvovo.Application.PI.TM.Mvc.ExerciseElements;

namespace Dalvovo.Application.PI.TM.Mvc
{
    public class ExampleProperty : ElementProperty, INameProperty, IVisibleProperty
    {
        public string Name { get; private set; }
        public bool Visible { get; private set; }

        public void ChangeName(string name)
        {
            Name = name;
        }

        public void ToggleVisibility(bool visible)
        {
            Visible = visible;
        }
    }
}
