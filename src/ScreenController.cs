using Dalvovo.Application.Services.GUI;
using Dalvovo.Application.Managers.Mvc;

// C# no permite herencia multiple, por eso se suele agrupar clases con delegados afines
// que comparten funcionalidad comun. C# es mas parecido a Java que a C++ en este sentido.
public abstract class ScreenController
{
    protected ScreenModel _model;

    public ScreenController(ScreenModel model)
    {
        _model = model;
    }

    public void GoToScreen(ScreenEnum targetScreen)
    {
        _model.LoadScreen(targetScreen);
    }

    public void ExitScope()
    {
        _model.ExitScope();
    }
}
