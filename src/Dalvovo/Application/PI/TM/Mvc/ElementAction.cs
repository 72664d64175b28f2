/*
 * Base for actions attached to exercise elements: each holds a short id, a string value per slot,
 * an action type from subclasses and a wait-until-finish flag that starts false.
 */
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;

namespace Dalvovo.Application.PI.TM.Mvc
{
    public abstract class ElementAction
    {
        protected bool _waitUntilFinish;

        public bool WaitUntilFinish { get => _waitUntilFinish; }

        protected short _id;
        public short Id { get => _id; }

        protected string[] _values;
        public string[] Values { get => _values; }
        public virtual TMActionEnum ActionType { get; }

        protected ElementAction(short id)
        {
            _id = id;
            _waitUntilFinish = false;
        }

        public void SetValues(string values, int index)
        {
            // Needs _values already allocated by a subclass, with index inside its length.
            _values[index] = values;
        }
    }
}
