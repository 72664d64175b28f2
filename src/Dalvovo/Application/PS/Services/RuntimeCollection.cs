/*
 * A ScriptableObject list that ignores duplicate adds and removals of absent items. It raises
 * ItemAdded or ItemRemoved only when the list actually changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    public abstract class RuntimeCollection<T> : ScriptableObject
    {
        /// <summary>
        /// Editing Items directly skips the duplicate check and raises no events.
        /// </summary>
        public List<T> Items = new List<T>();

        public event Action<T> ItemAdded;
        public event Action<T> ItemRemoved;

        public void Add(T item)
        {
            if (!Items.Contains(item))
            {
                Items.Add(item);
                ItemAdded?.Invoke(item);
            }
        }

        public void Remove(T item)
        {
            if (Items.Contains(item))
            {
                Items.Remove(item);
                ItemRemoved?.Invoke(item);
            }
        }
    }
}
