/*
 * Lists the signals that IBabelService reads as a button bool or a float value: driving controls,
 * spawn and record actions, key, gear, and eight light toggles. The light list has no emergency
 * entry.
 */
using Dalvovo.Application.PS.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Dalvovo.Application.Core.Orchestrator;
using Enviro;

namespace Dalvovo.Application.Services
{
  public enum BabelSignal
  {
    Throttle,
    Brake,
    SteeringWheel,
    SteeringWheelR,
    SteeringWheelL,
    Handbrake,
    NextSpawn,
    StartRecord,
    StopRecord,
    Key,
    Gear,

    PositionLights,
    DipLights,
    BeamLights,
    LeftBlinkerLights,
    RightBlinkerLights,
    WarningLights,
    FrontFogLights,
    BackFogLights
  }
}
