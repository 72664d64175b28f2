/*
 * Binds the next-spawn button to the vehicle service's spawner once the input service is ready.
 * Initialize binds at once if the service is already ready and otherwise waits for its ready
 * event. Dispose removes the binding with the same delegate it was added with.
 */
using System;
using Dalvovo.Application.Services;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Entry point that maps the next-spawn button to the vehicle's spawner, which moves the
    /// vehicle to the scene's next spawn zone.
    /// </summary>
    public class SpawnInput : IInitializable, IDisposable
    {
        private readonly IInputService _inputService;
        private readonly IVehicleService _vehicleService;

        private Action<InputEventData> _nextSpawn;

        public SpawnInput(IInputService inputService, IVehicleService vehicleService)
        {
            _inputService = inputService;
            _vehicleService = vehicleService;
        }

        public void Initialize()
        {
            // The state is checked first because a ready event raised before this handler was
            // attached would never reach it.
            if (_inputService.IsServiceReady)
            {
                OnInputServiceReady(_inputService);
            }
            else
            {
                _inputService.OnServiceReady += OnInputServiceReady;
            }
        }

        private void OnInputServiceReady(IService inputService)
        {
            // Detaching on the first call keeps the button from being bound twice if ready is
            // raised again.
            _inputService.OnServiceReady -= OnInputServiceReady;

            // SpawnerManager is read on each press, not here, so the spawner current at that
            // moment is used. The lambda is kept in a field so Dispose can hand back the same
            // instance.
            _nextSpawn = data => _vehicleService.SpawnerManager.NextSpawn();
            _inputService.SubscribeButtonPressed(_nextSpawn, RewiredActions.Spawn.NextSpawn);
        }

        public void Dispose()
        {
            _inputService.UnsubscribeButtonPressed(_nextSpawn, RewiredActions.Spawn.NextSpawn);
        }
    }
}
