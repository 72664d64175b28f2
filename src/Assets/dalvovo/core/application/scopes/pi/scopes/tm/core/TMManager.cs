/*
 * Opens the training manager editor by instantiating a copy of the editor lifetime scope given at
 * construction. Each call to GoToEditor creates another copy.
 */
using Dalvovo.Application.PI.TM.Core;

namespace Assets.dalvovo.core.application.scopes.pi.scopes.tm.core
{
    public class TMManager : ITMManager
    {
        private TrainingManagerEditorLifetimeScope _tMEditorLifetimeScope;

        public TMManager(TrainingManagerEditorLifetimeScope tMEditorLifetimeScope)
        {
            
            _tMEditorLifetimeScope = tMEditorLifetimeScope;
        }

        public void GoToEditor()
        {
            UnityEngine.Object.Instantiate(_tMEditorLifetimeScope);
        }
    }
}
