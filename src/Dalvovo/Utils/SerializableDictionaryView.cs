using System.Collections.Generic;

namespace Dalvovo.Utils
{
    /// <summary>
    /// The plain dictionary view of a serialized dictionary, as the assets that own one expose it.
    /// </summary>
    public static class SerializableDictionaryView
    {
        extension<TKey, TValue>(SerializableDictionary<TKey, TValue> serializable)
        {
            public Dictionary<TKey, TValue> Dictionary => serializable;
        }
    }
}
