/*
 * Declares one operation, GoToEditor, for a TM manager to implement.
 */
namespace Assets.dalvovo.core.application.scopes.pi.scopes.tm.core
{
    public interface ITMManager
    {
        void GoToEditor();
    }
}
