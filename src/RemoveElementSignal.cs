/*
 * Signal carrying an element ID, heard by ElementContainerView to remove it.
 */
using Dalvovo.Application.Managers.Mvc;
using UnityEngine;

public class RemoveElementSignal : Signal<short>
{
}
