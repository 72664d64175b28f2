// Stand-in for VContainer.Unity (VContainer's Unity integration): LifetimeScope (builds its
// container in Awake, finds its parent through the serialized parentReference type name,
// injects autoInjectGameObjects, disposes on destroy), the component registrations, the
// resolver's Instantiate, and the entry points driven by the player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VContainer.Unity
{
    public interface IInitializable { void Initialize(); }
    public interface IPostInitializable { void PostInitialize(); }
    public interface IStartable { void Start(); }
    public interface IPostStartable { void PostStart(); }
    public interface IFixedTickable { void FixedTick(); }
    public interface ITickable { void Tick(); }
    public interface IPostTickable { void PostTick(); }
    public interface ILateTickable { void LateTick(); }
    public interface IPostLateTickable { void PostLateTick(); }

    [Serializable]
    public struct ParentReference
    {
        public string TypeName;
        [NonSerialized] public LifetimeScope Object;
        public Type Type => string.IsNullOrEmpty(TypeName) ? null : AssetFiles.FindType(TypeName);
    }

    public class LifetimeScope : MonoBehaviour, IDisposable
    {
        [SerializeField] public ParentReference parentReference;
        [SerializeField] public bool autoRun = true;
        [SerializeField] protected List<GameObject> autoInjectGameObjects = new List<GameObject>();

        private readonly List<Action> _loopEntries = new List<Action>();
        public IObjectResolver Container { get; private set; }
        public LifetimeScope Parent { get; private set; }

        protected virtual void Awake()
        {
            if (!autoRun) return;
            try { Build(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        protected virtual void OnDestroy() => DisposeCore();

        protected virtual void Configure(IContainerBuilder builder) { }

        /// <summary>
        /// Only destroys the GameObject, so the container and loop entries are released later in
        /// OnDestroy, after Unity's current update loop. VContainer's own Dispose calls DisposeCore
        /// first, releasing them at once.
        /// </summary>
        public void Dispose() => Destroy(gameObject);

        public void DisposeCore()
        {
            foreach (var entry in _loopEntries)
            {
                EngineLoop.FixedUpdate.Remove(entry);
                EngineLoop.Update.Remove(entry);
                EngineLoop.LateUpdate.Remove(entry);
                EngineLoop.Startup.Remove(entry);
            }
            _loopEntries.Clear();
            Container?.Dispose();
            Container = null;
        }

        public static T Find<T>() where T : LifetimeScope => FindObjectOfType<T>();

        public void Build()
        {
            Parent = GetRuntimeParent();
            var builder = new ContainerBuilder();
            builder.RegisterInstance(this).As<LifetimeScope>();
            Configure(builder);
            var container = builder.Build(Parent?.Container as Container);
            Container = container;
            foreach (var go in autoInjectGameObjects.Where(g => g != null)) container.InjectGameObject(go);
            DispatchEntryPoints(container);
        }

        private LifetimeScope GetRuntimeParent()
        {
            if (parentReference.Object != null) return parentReference.Object;
            var type = parentReference.Type;
            // With no parent type set, the scope gets no parent at all. VContainer would fall back
            // to the root LifetimeScope named in its project settings, if one is set.
            if (type == null) return null;
            var found = FindObjectsOfType<LifetimeScope>().FirstOrDefault(s => s != this && type.IsInstanceOfType(s) && s.Container != null);
            // A parent that is absent or not yet built throws here, and Awake only logs the error,
            // so this scope is left without a container. VContainer instead defers the child's
            // build until that parent has been built.
            if (found == null)
                throw new VContainerException(type, $"{name} could not find the parent {type.Name}: it is not in the scene or not built yet");
            return found;
        }

        private static IEnumerable<T> Local<T>(Container container)
            => container.Registrations.Where(r => r.InterfaceTypes.Contains(typeof(T))).Select(r => (T)container.Get(r, container));

        private void DispatchEntryPoints(Container container)
        {
            foreach (var e in Local<IInitializable>(container).ToList()) e.Initialize();
            foreach (var e in Local<IPostInitializable>(container).ToList()) e.PostInitialize();
            var startables = Local<IStartable>(container).ToList();
            var postStartables = Local<IPostStartable>(container).ToList();
            Add(EngineLoop.Startup, () =>
            {
                if (Container == null) return;
                foreach (var e in startables) e.Start();
                foreach (var e in postStartables) e.PostStart();
            });
            foreach (var e in Local<IFixedTickable>(container).ToList()) Add(EngineLoop.FixedUpdate, e.FixedTick);
            foreach (var e in Local<ITickable>(container).ToList()) Add(EngineLoop.Update, e.Tick);
            foreach (var e in Local<IPostTickable>(container).ToList()) Add(EngineLoop.Update, e.PostTick);
            foreach (var e in Local<ILateTickable>(container).ToList()) Add(EngineLoop.LateUpdate, e.LateTick);
            foreach (var e in Local<IPostLateTickable>(container).ToList()) Add(EngineLoop.LateUpdate, e.PostLateTick);
        }

        private void Add(List<Action> loop, Action action)
        {
            _loopEntries.Add(action);
            loop.Add(action);
        }
    }

    public static class ContainerBuilderUnityExtensions
    {
        public static RegistrationBuilder RegisterEntryPoint<T>(this IContainerBuilder builder, Lifetime lifetime = Lifetime.Singleton)
        {
            return builder.Register<T>(lifetime).AsImplementedInterfaces();
        }

        public static RegistrationBuilder RegisterComponent<T>(this IContainerBuilder builder, T component)
        {
            var registration = builder.RegisterInstance(component);
            registration.InjectInstance = true;
            return registration;
        }

        public static RegistrationBuilder RegisterComponentInNewPrefab<T>(this IContainerBuilder builder, T prefab, Lifetime lifetime) where T : Component
        {
            if (prefab == null) throw new VContainerException(typeof(T), $"The prefab of {typeof(T)} is not set");
            return builder.Register(new RegistrationBuilder(prefab.GetType(), lifetime)
            {
                Factory = resolver =>
                {
                    var instance = resolver.Instantiate(prefab);
                    instance.name = prefab.name;
                    return instance;
                }
            }).As(typeof(T));
        }

        public static RegistrationBuilder RegisterComponentOnNewGameObject<T>(this IContainerBuilder builder, Lifetime lifetime, string newGameObjectName = null) where T : Component
            => builder.Register(new RegistrationBuilder(typeof(T), lifetime)
            {
                Factory = resolver =>
                {
                    var go = new GameObject(newGameObjectName ?? typeof(T).Name);
                    go.SetActive(false);
                    var component = go.AddComponent<T>();
                    resolver.Inject(component);
                    go.SetActive(true);
                    return component;
                }
            }).As(typeof(T));
    }

    public static class ObjectResolverUnityExtensions
    {
        public static void InjectGameObject(this IObjectResolver resolver, GameObject gameObject)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) resolver.Inject(behaviour);
        }

        private static T Spawn<T>(IObjectResolver resolver, T prefab, Func<T> instantiate) where T : UnityEngine.Object
        {
            var prefabObject = prefab is Component c ? c.gameObject : prefab as GameObject;
            bool wasActive = prefabObject.activeSelf;
            if (wasActive) prefabObject.SetActive(false);
            T instance;
            try { instance = instantiate(); }
            finally { if (wasActive) prefabObject.SetActive(true); }
            var instanceObject = instance is Component ic ? ic.gameObject : instance as GameObject;
            try { resolver.InjectGameObject(instanceObject); }
            finally { if (wasActive) instanceObject.SetActive(true); }
            return instance;
        }

        public static T Instantiate<T>(this IObjectResolver resolver, T prefab) where T : Component
            => Spawn(resolver, prefab, () => UnityEngine.Object.Instantiate(prefab));
        public static T Instantiate<T>(this IObjectResolver resolver, T prefab, Transform parent, bool worldPositionStays = false) where T : Component
            => Spawn(resolver, prefab, () => UnityEngine.Object.Instantiate(prefab, parent, worldPositionStays));
        public static GameObject Instantiate(this IObjectResolver resolver, GameObject prefab)
            => Spawn(resolver, prefab, () => UnityEngine.Object.Instantiate(prefab));
        public static GameObject Instantiate(this IObjectResolver resolver, GameObject prefab, Transform parent, bool worldPositionStays = false)
            => Spawn(resolver, prefab, () => UnityEngine.Object.Instantiate(prefab, parent, worldPositionStays));
    }
}
