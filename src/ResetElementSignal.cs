/*
 * Signal carrying an element ID; ElementContainerView hides its matching container.
 */
using Dalvovo.Application.Managers.Mvc;
using UnityEngine;

public class ResetElementSignal : Signal<short>
{
}
