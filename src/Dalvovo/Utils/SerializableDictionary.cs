using System;
using System.Collections.Generic;

namespace Dalvovo.Utils
{
    /// <summary>
    /// A dictionary that Unity serializes, so it can be filled in prefabs and assets.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>
        /// The entries as a plain dictionary (this one).
        /// </summary>
        public Dictionary<TKey, TValue> Dictionary => this;
    }
}
