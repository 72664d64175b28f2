using UnityEngine;
using VContainer;

/// <summary>
/// A component that adds its registrations to the container of the FlowLifetimeScope on the same
/// GameObject when that scope is configured.
/// </summary>
public abstract class InstallerComponent : MonoBehaviour
{
    public abstract void Install(IContainerBuilder builder);
}
