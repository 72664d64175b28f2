/*
 * Checks that Signal<int>.Dispatch copes with a listener that, while it is being called, removes
 * itself and another listener and adds a new one.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Application.Managers.Mvc;
using Xunit;

namespace Dalvovo.Tests
{
    public class SignalTests
    {
        [Fact]
        public void ADispatchSurvivesListenersThatRemoveThemselvesOrAddOthers()
        {
            var signal = new Signal<int>();
            var calls = new List<string>();
            Action<int> late = n => calls.Add("late " + n);
            Action<int> removed = n => calls.Add("removed " + n);
            Action<int> once = null;
            once = n => { calls.Add("once " + n); signal.RemoveListener(once); signal.RemoveListener(removed); signal.AddListener(late); };
            signal.AddListener(once);
            signal.AddListener(removed);
            signal.AddListener(n => calls.Add("stays " + n));

            signal.Dispatch(1);
            signal.Dispatch(2);

            // Removal counts at once, since "removed" never runs, while the added listener first
            // runs on the next dispatch, after "stays".
            Assert.Equal(new[] { "once 1", "stays 1", "stays 2", "late 2" }, calls);
        }
    }
}
