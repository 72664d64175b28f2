/*
 * Keeps one shared registry of IDestroyable objects, which DestroyAll calls OnDestroy on in
 * registration order and then empties.
 */
using System.Collections.Generic;

namespace Gley.UrbanSystem.Internal
{
    public class DestroyableManager
    {
        private static DestroyableManager _instance;

        List<IDestroyable> _destroyables = new List<IDestroyable>();

        public static DestroyableManager Instance
        {
            get
            {
                // The instance is created on first access, and later reads return the same one.
                if (_instance == null)
                {
                    _instance = new DestroyableManager();
                    return _instance;
                }
                return _instance;
            }
        }

        public void Register(IDestroyable destroyable)
        {
            // Duplicates are kept, so an object registered twice gets OnDestroy twice.
            _destroyables.Add(destroyable);
        }

        public void Unregister(IDestroyable destroyable)
        {
            // Removes only the first matching entry and ignores objects that were never
            // registered.
            _destroyables.Remove(destroyable);
        }

        /// <summary>
        /// Destroy all destroyables
        /// </summary>
        public void DestroyAll()
        {
            foreach (var item in _destroyables)
            {
                item.OnDestroy();
            }

            // Leaves the registry empty for later registrations.
            _destroyables = new List<IDestroyable>();
        }
    }
}
