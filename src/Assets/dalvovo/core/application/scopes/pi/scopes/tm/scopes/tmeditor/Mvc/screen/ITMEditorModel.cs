namespace Assets.dalvovo.core.application.scopes.pi.scopes.tm.scopes.tmeditor.Mvc.screen
{
    /// <summary>
    /// The model of the exercise editor screen.
    /// </summary>
    public interface ITMEditorModel
    {
    }
}
