namespace Dalvovo.Application.Managers.Logger
{
    /// <summary>
    /// Created while the application scope is built.
    /// </summary>
    public class BuildLogger
    {
    }
}
