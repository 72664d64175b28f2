using Dalvovo.Application.Managers.Mvc;
using static UnityEngine.GraphicsBuffer;

/// <summary>
/// Carries one short ID.
/// </summary>
public class RemovePropertySignal : Signal<short>
{
}
