using Dalvovo.Application.Managers.Mvc;
using UnityEngine;

/// <summary>
/// Carries an element kind, a short ID and an int.
/// </summary>
public class CreateElementSignal : Signal<LocalElements, short, int>
{
}
