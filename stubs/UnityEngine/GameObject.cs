// Stand-in for UnityEngine.GameObject and UnityEngine.Component (Unity engine): a named
// object with components, active state and a scene. An object with no scene is a prefab
// asset (a template): its scripts never run until a clone of it is in a scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> ComponentList = new List<Component>();
        internal SceneData _scene;
        private bool _activeSelf = true;
        private bool _activeInHierarchy;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            base.name = name;
            AttachComponent(new Transform());
            _scene = SceneManager.ActiveSceneData;
            _scene?.roots.Add(this);
            foreach (var type in components) AddComponent(type);
            RefreshActivation();
        }

        internal GameObject(string name, SceneData scene)
        {
            base.name = name;
            AttachComponent(new Transform());
            _scene = scene;
            _scene?.roots.Add(this);
        }

        public Transform transform => (Transform)ComponentList[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeInHierarchy;
        public Scene scene => new Scene(_scene);
        /// <summary>
        /// Any tag and any layer are accepted here. Unity throws for a tag that is not defined, and
        /// it rejects layers outside 0 to 31.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            RefreshActivation();
        }

        /// <summary>Brings activeInHierarchy of this object and its children up to date,
        /// running Awake/OnEnable or OnDisable where it changes.</summary>
        internal void RefreshActivation()
        {
            var parent = transform.parent;
            bool now = !_destroyed && _activeSelf && _scene != null && (parent == null || parent.gameObject._activeInHierarchy);
            if (now != _activeInHierarchy)
            {
                _activeInHierarchy = now;
                foreach (var behaviour in ComponentList.OfType<MonoBehaviour>().ToList())
                {
                    if (now) behaviour.OnBecameActive();
                    else behaviour.OnBecameInactive();
                }
            }
            foreach (var child in transform.Children.ToList()) child.gameObject.RefreshActivation();
        }

        internal void MoveToScene(SceneData scene)
        {
            if (transform.parent == null)
            {
                _scene?.roots.Remove(this);
                scene?.roots.Add(this);
            }
            foreach (var t in transform.SelfAndDescendants()) t.gameObject._scene = scene;
        }

        internal void AttachComponent(Component component)
        {
            component.Attach(this);
            ComponentList.Add(component);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            AttachComponent(component);
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            if (_activeInHierarchy && component is MonoBehaviour behaviour) behaviour.OnBecameActive();
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => ComponentList.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => ComponentList.Where(c => !c._destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
            => Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy || _scene == null)
                {
                    var found = t.gameObject.GetComponent<T>();
                    if (found != null) return found;
                }
            return default;
        }

        private IEnumerable<GameObject> Descendants(bool includeInactive)
            => transform.SelfAndDescendants().Select(t => t.gameObject)
                .Where(g => includeInactive || g._activeInHierarchy || g._scene == null);

        internal override void DestroyNow()
        {
            if (_destroyed) return;
            foreach (var child in transform.Children.ToList()) child.gameObject.DestroyNow();
            bool wasActive = _activeInHierarchy;
            _activeInHierarchy = false;
            foreach (var behaviour in ComponentList.OfType<MonoBehaviour>().ToList())
            {
                if (wasActive) behaviour.OnBecameInactive();
                behaviour.RunOnDestroy();
            }
            foreach (var c in ComponentList) c._destroyed = true;
            if (transform.parent != null) transform.parent.Children.Remove(transform);
            _scene?.roots.Remove(this);
            _destroyed = true;
        }
    }

    public class Component : Object
    {
        private GameObject _gameObject;

        internal void Attach(GameObject owner) => _gameObject = owner;

        /// <summary>
        /// This still returns the owner after the component is destroyed. Unity throws
        /// MissingReferenceException for a destroyed component.
        /// </summary>
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public override string name { get => _gameObject?.name; set { if (_gameObject != null) _gameObject.name = value; } }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();

        internal override void DestroyNow()
        {
            if (_destroyed) return;
            // Here destroying a Transform destroys its whole GameObject. Unity refuses to destroy
            // a Transform, logs an error and leaves the object in place.
            if (this is Transform)
            {
                _gameObject.DestroyNow();
                return;
            }
            if (this is MonoBehaviour behaviour)
            {
                if (_gameObject.activeInHierarchy) behaviour.OnBecameInactive();
                behaviour.RunOnDestroy();
            }
            _gameObject.ComponentList.Remove(this);
            _destroyed = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        /// <summary>
        /// Only a one-type constructor exists, so m_Type1 and m_Type2 stay null unless they are set
        /// directly. Unity also has constructors that take two and three types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
