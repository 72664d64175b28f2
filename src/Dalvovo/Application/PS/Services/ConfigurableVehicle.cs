using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// A vehicle assembled from pieces. Each piece is a prefab of one PieceType placed under this
    /// object; the parts (IVehicleComponent) found on the pieces are its interior components,
    /// started with the vehicle and stepped with it.
    /// </summary>
    public class ConfigurableVehicle : MonoBehaviour, IConfigurableVehicle
    {
        private readonly List<(PieceType type, GameObject piece)> _pieces = new List<(PieceType, GameObject)>();
        private IVehicleComponent[] _components = new IVehicleComponent[0];
        private bool _isReady;

        /// <summary>
        /// The whole vehicle moves as one, so its own transform is the player's.
        /// </summary>
        public Transform PlayerTransform => transform;

        /// <summary>
        /// Places the pieces of every collection through the container, so their parts get their
        /// services, then starts the parts: Init on all, then the vehicle is given to all, then
        /// InitWithDependencies on all.
        /// </summary>
        public void Build(IEnumerable<PieceCollection> pieceCollections, IObjectResolver resolver)
        {
            foreach (var pieceCollection in pieceCollections)
            foreach (var piece in pieceCollection.Pieces)
            {
                _pieces.Add((piece.Key, resolver.Instantiate(piece.Value, transform)));
            }

            _components = GetComponentsInChildren<IVehicleComponent>(true);
            foreach (var component in _components) component.Init();
            foreach (var component in _components) component.InjectDependencies(this);
            foreach (var component in _components) component.InitWithDependencies();
            _isReady = true;
        }

        public bool IsReady() => _isReady;

        /// <summary>
        /// The first component of type T on a piece of that type, or null.
        /// </summary>
        public T GetComponentByPiece<T>(PieceType pieceType) where T : Component
            => _pieces.Where(p => p.type == pieceType)
                      .Select(p => p.piece.GetComponentInChildren<T>(true))
                      .FirstOrDefault(c => c != null);

        /// <summary>
        /// Throws when the vehicle has no part of type T.
        /// </summary>
        public T GetInteriorComponent<T>() where T : class
            => _components.OfType<T>().FirstOrDefault()
               ?? throw new KeyNotFoundException($"[{this}] No interior component {typeof(T).Name}");

        public bool HasInteriorComponent<T>() where T : class => _components.OfType<T>().Any();

        public bool TryGetInteriorComponent<T>(out T component) where T : class
        {
            component = _components.OfType<T>().FirstOrDefault();
            return component != null;
        }

        public void OnStartSpawn()
        {
            foreach (var component in _components) component.OnStartSpawn();
        }

        public void OnFinishSpawn()
        {
            foreach (var component in _components) component.OnFinishSpawn();
        }

        public void EnablePhysics()
        {
            foreach (var component in _components) component.EnablePhysics();
        }

        public void DisablePhysics()
        {
            foreach (var component in _components) component.DisablePhysics();
        }

        /// <summary>
        /// Physics is off while the vehicle is moved to the transform's pose.
        /// </summary>
        public void Respawn(Transform spawn)
        {
            OnStartSpawn();
            DisablePhysics();
            transform.SetPositionAndRotation(spawn.position, spawn.rotation);
            foreach (var component in _components) component.OnRespawn(spawn);
            EnablePhysics();
            OnFinishSpawn();
        }

        /// <summary>
        /// Its parts shut down, and the vehicle steps them no more until it is gone.
        /// </summary>
        public void Shutdown()
        {
            foreach (var component in _components) component.Shutdown();
            _isReady = false;
            enabled = false;
            Destroy(gameObject);
        }

        private void Update()
        {
            foreach (var component in _components) component.OnUpdate();
        }

        private void FixedUpdate()
        {
            foreach (var component in _components) component.OnFixedUpdate();
        }
    }
}
