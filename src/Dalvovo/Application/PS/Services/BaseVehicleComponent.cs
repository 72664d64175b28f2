using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Base of the parts a configurable vehicle finds on its pieces and drives. Each step does
    /// nothing unless the part overrides it; the part's own components, its children included,
    /// are what it holds.
    /// </summary>
    public abstract class BaseVehicleComponent : MonoBehaviour, IVehicleComponent
    {
        public virtual void Init() { }

        public virtual void Shutdown() { }

        public virtual void InjectDependencies(IConfigurableVehicle configurableVehicle) { }

        public virtual void InitWithDependencies() { }

        public virtual void OnUpdate() { }

        public virtual void OnFixedUpdate() { }

        public virtual void OnStartSpawn() { }

        public virtual void OnFinishSpawn() { }

        public virtual void EnablePhysics() { }

        public virtual void DisablePhysics() { }

        public virtual void OnRespawn(Transform transform) { }

        public T GetVehicleComponent<T>() where T : class => GetComponentInChildren<T>(true);

        public T[] GetVehicleComponents<T>() where T : class => GetComponentsInChildren<T>(true);
    }
}
