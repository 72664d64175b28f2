// Stand-in for VContainer (dependency injection for Unity): a small working container.
// Register (Singleton, Scoped, Transient), RegisterInstance, As/AsSelf/AsImplementedInterfaces,
// WithParameter by constructor parameter name, [Inject] on fields, properties and
// methods (public and private), IReadOnlyList<T>/IEnumerable<T> of every registration of T
// in the scope and its parents, and child scopes (Scoped gives each child its own instance).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace VContainer
{
    public enum Lifetime { Transient, Singleton, Scoped }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute { }

    public class VContainerException : Exception
    {
        public readonly Type InvalidType;
        public VContainerException(Type invalidType, string message) : base(message) { InvalidType = invalidType; }
    }

    public interface IObjectResolver : IDisposable
    {
        object Resolve(Type type);
        bool TryResolve(Type type, out object resolved);
        void Inject(object instance);
    }

    public interface IContainerBuilder
    {
        T Register<T>(T registrationBuilder) where T : RegistrationBuilder;
        void RegisterBuildCallback(Action<IObjectResolver> container);
    }

    public class RegistrationBuilder
    {
        internal readonly Type ImplementationType;
        internal readonly Lifetime Lifetime;
        internal readonly List<Type> InterfaceTypes = new List<Type>();
        internal readonly List<(string name, object value)> Parameters = new List<(string, object)>();
        internal object Instance;
        internal Func<IObjectResolver, object> Factory;
        internal bool InjectInstance;

        public RegistrationBuilder(Type implementationType, Lifetime lifetime)
        {
            ImplementationType = implementationType;
            Lifetime = lifetime;
        }

        public RegistrationBuilder As<TInterface>() => As(typeof(TInterface));

        public RegistrationBuilder As(Type interfaceType)
        {
            if (!interfaceType.IsAssignableFrom(ImplementationType))
                throw new VContainerException(interfaceType, $"{ImplementationType} is not assignable from {interfaceType}");
            if (!InterfaceTypes.Contains(interfaceType)) InterfaceTypes.Add(interfaceType);
            return this;
        }

        public RegistrationBuilder AsSelf() => As(ImplementationType);

        public RegistrationBuilder AsImplementedInterfaces()
        {
            foreach (var i in ImplementationType.GetInterfaces()) As(i);
            return this;
        }

        public RegistrationBuilder WithParameter(string name, object value)
        {
            Parameters.Add((name, value));
            return this;
        }
    }

    public class ContainerBuilder : IContainerBuilder
    {
        internal readonly List<RegistrationBuilder> Registrations = new List<RegistrationBuilder>();
        internal readonly List<Action<IObjectResolver>> BuildCallbacks = new List<Action<IObjectResolver>>();

        public T Register<T>(T registrationBuilder) where T : RegistrationBuilder
        {
            Registrations.Add(registrationBuilder);
            return registrationBuilder;
        }

        public void RegisterBuildCallback(Action<IObjectResolver> callback) => BuildCallbacks.Add(callback);

        public IObjectResolver Build() => Build(null);

        internal Container Build(Container parent)
        {
            var container = new Container(parent, Registrations);
            foreach (var r in Registrations.Where(r => r.InjectInstance && r.Instance != null))
                container.Inject(r.Instance);
            foreach (var callback in BuildCallbacks) callback(container);
            return container;
        }
    }

    public sealed class Container : IObjectResolver
    {
        private readonly Container _parent;
        internal readonly List<RegistrationBuilder> Registrations;
        private readonly Dictionary<Type, RegistrationBuilder> _byType = new Dictionary<Type, RegistrationBuilder>();
        private readonly Dictionary<RegistrationBuilder, object> _instances = new Dictionary<RegistrationBuilder, object>();
        private readonly List<IDisposable> _disposables = new List<IDisposable>();
        private readonly HashSet<RegistrationBuilder> _resolving = new HashSet<RegistrationBuilder>();
        private bool _disposed;

        internal Container(Container parent, List<RegistrationBuilder> registrations)
        {
            _parent = parent;
            Registrations = registrations.ToList();
            foreach (var r in Registrations)
            {
                if (r.InterfaceTypes.Count == 0) r.AsSelf();
                foreach (var t in r.InterfaceTypes) _byType[t] = r;
            }
        }

        /// <summary>Registrations of this scope (not its parents) that provide type.</summary>
        internal IEnumerable<RegistrationBuilder> LocalRegistrations(Type type) => Registrations.Where(r => r.InterfaceTypes.Contains(type));

        public bool TryResolve(Type type, out object resolved)
        {
            resolved = null;
            if (type == typeof(IObjectResolver)) { resolved = this; return true; }
            if (FindRegistration(type, out var owner, out var registration))
            {
                resolved = owner.Get(registration, this);
                return true;
            }
            var elementType = CollectionElement(type);
            if (elementType == null) return false;
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (var (scope, r) in AllRegistrations(elementType)) list.Add(scope.Get(r, this));
            resolved = list;
            return true;
        }

        public object Resolve(Type type)
        {
            if (TryResolve(type, out var resolved)) return resolved;
            throw new VContainerException(type, $"No such registration of type: {type}");
        }

        private bool FindRegistration(Type type, out Container owner, out RegistrationBuilder registration)
        {
            for (owner = this; owner != null; owner = owner._parent)
                if (owner._byType.TryGetValue(type, out registration)) return true;
            registration = null;
            return false;
        }

        private IEnumerable<(Container, RegistrationBuilder)> AllRegistrations(Type type)
        {
            var chain = new List<Container>();
            for (var c = this; c != null; c = c._parent) chain.Insert(0, c);
            return chain.SelectMany(c => c.LocalRegistrations(type).Select(r => (c, r)));
        }

        private static Type CollectionElement(Type type)
        {
            if (type.IsArray) return type.GetElementType();
            if (!type.IsGenericType) return null;
            var def = type.GetGenericTypeDefinition();
            return def == typeof(IEnumerable<>) || def == typeof(IReadOnlyList<>) || def == typeof(IReadOnlyCollection<>) || def == typeof(IList<>)
                ? type.GetGenericArguments()[0]
                : null;
        }

        /// <summary>The instance of a registration of this scope, created where its lifetime says.</summary>
        internal object Get(RegistrationBuilder r, Container requester)
        {
            if (r.Instance != null) return r.Instance;
            switch (r.Lifetime)
            {
                case Lifetime.Transient:
                    return requester.Create(r);
                case Lifetime.Scoped when requester != this:
                    return requester.GetScoped(r);
                default:
                    return GetScoped(r);
            }
        }

        private object GetScoped(RegistrationBuilder r)
        {
            if (_instances.TryGetValue(r, out var instance)) return instance;
            if (!_resolving.Add(r)) throw new VContainerException(r.ImplementationType, $"Circular dependency detected! type: {r.ImplementationType}");
            try
            {
                instance = Create(r);
            }
            finally
            {
                _resolving.Remove(r);
            }
            _instances[r] = instance;
            if (instance is IDisposable d && !(instance is UnityEngine.Object)) _disposables.Add(d);
            return instance;
        }

        private object Create(RegistrationBuilder r)
        {
            if (r.Factory != null) return r.Factory(this);
            return Construct(r.ImplementationType, r.Parameters);
        }

        internal object Construct(Type type, List<(string name, object value)> parameters)
        {
            var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true))
                       ?? ctors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                       ?? throw new VContainerException(type, $"Type does not found injectable constructor, type: {type}");
            var args = ctor.GetParameters().Select(p => Argument(p.Name, p.ParameterType, parameters, type)).ToArray();
            var instance = ctor.Invoke(args);
            Inject(instance, parameters);
            return instance;
        }

        private object Argument(string name, Type type, List<(string name, object value)> parameters, Type owner)
        {
            if (parameters != null)
                foreach (var p in parameters)
                    if (p.name == name)
                        return p.value;
            if (TryResolve(type, out var value)) return value;
            throw new VContainerException(type, $"Failed to resolve {owner} : No such registration of type: {type}");
        }

        public void Inject(object instance) => Inject(instance, null);

        private void Inject(object instance, List<(string name, object value)> parameters)
        {
            if (instance == null) return;
            var hierarchy = new List<Type>();
            for (var t = instance.GetType(); t != null && t != typeof(object); t = t.BaseType) hierarchy.Insert(0, t);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var t in hierarchy)
            {
                foreach (var f in t.GetFields(flags).Where(f => f.IsDefined(typeof(InjectAttribute), true)))
                    f.SetValue(instance, Argument(f.Name, f.FieldType, parameters, t));
                foreach (var p in t.GetProperties(flags).Where(p => p.IsDefined(typeof(InjectAttribute), true)))
                    p.SetValue(instance, Argument(p.Name, p.PropertyType, parameters, t));
                foreach (var m in t.GetMethods(flags).Where(m => m.IsDefined(typeof(InjectAttribute), true)))
                {
                    var args = m.GetParameters().Select(p => Argument(p.Name, p.ParameterType, parameters, t)).ToArray();
                    try { m.Invoke(instance, args); }
                    catch (TargetInvocationException e) { throw e.InnerException ?? e; }
                }
            }
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            for (int i = _disposables.Count - 1; i >= 0; i--)
            {
                try { _disposables[i].Dispose(); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
            _disposables.Clear();
            _instances.Clear();
        }
    }

    public static class ContainerBuilderExtensions
    {
        public static RegistrationBuilder Register<T>(this IContainerBuilder builder, Lifetime lifetime)
            => builder.Register(new RegistrationBuilder(typeof(T), lifetime));

        public static RegistrationBuilder RegisterInstance<T>(this IContainerBuilder builder, T instance)
        {
            var type = instance?.GetType() ?? typeof(T);
            var registration = builder.Register(new RegistrationBuilder(type, Lifetime.Singleton) { Instance = instance });
            return registration.As(typeof(T));
        }
    }

    public static class ObjectResolverExtensions
    {
        public static T Resolve<T>(this IObjectResolver resolver) => (T)resolver.Resolve(typeof(T));
    }
}
