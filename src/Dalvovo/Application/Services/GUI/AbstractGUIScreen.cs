namespace Dalvovo.Application.Services.GUI
{
    /// <summary>
    /// A screen a scope shows for as long as it lives. The scope gives it to its SceneGUIService
    /// instead of loading it by ScreenEnum.
    /// </summary>
    public abstract class AbstractGUIScreen : ScreenView
    {
    }
}
