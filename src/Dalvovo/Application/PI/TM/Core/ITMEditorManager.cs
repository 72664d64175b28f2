namespace Dalvovo.Application.PI.TM.Core
{
    /// <summary>
    /// The manager of the exercise editor scope.
    /// </summary>
    public interface ITMEditorManager
    {
    }
}
