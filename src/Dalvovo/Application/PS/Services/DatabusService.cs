/*
 * Keeps the latest DatabusObject for each channel and key in nested dictionaries and calls back
 * subscribers when one is written. Write stores the value, then calls the write subscribers on
 * every write and the change subscribers only when the key is new or its Value differs by
 * object.Equals. TryRead and Read report missing keys and type mismatches to the error manager and
 * return fallbacks instead of throwing. Initialize and Shutdown both empty the store and every
 * subscription.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Services;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    public class DatabusService : BaseService, IDatabusService
    {
        private readonly Dictionary<DatabusChannel, Dictionary<DataBusKey, DatabusObject>> _dataStore = new();
        /// <summary>
        /// Multicast delegates per channel and key; unsubscribing removes a key once its delegate
        /// becomes null and a channel once it has no keys left.
        /// </summary>
        private readonly Dictionary<DatabusChannel, Dictionary<DataBusKey, Action<DatabusObject>>> _writeSubscribers = new();
        private readonly Dictionary<DatabusChannel, Dictionary<DataBusKey, Action<DatabusObject>>> _changeSubscribers = new();

        private IErrorManager _errorManager;

        [Inject]
        public void Resolve(IErrorManager errorManager)
        {
            _errorManager = errorManager;
        }
        
        
        public override void Initialize()
        {
            _writeSubscribers.Clear();
            _changeSubscribers.Clear();
            _dataStore.Clear();
            
            RaiseServiceReady(this);
        }

        public override void Shutdown()
        {
            _writeSubscribers.Clear();
            _changeSubscribers.Clear();
            _dataStore.Clear();
        }
        
        public void SubscribeToWrite(DatabusChannel channel, DataBusKey key, Action<DatabusObject> callback)
        {
            if (!_writeSubscribers.ContainsKey(channel))
            {
                _writeSubscribers[channel] = new Dictionary<DataBusKey, Action<DatabusObject>>();
            }

            if (!_writeSubscribers[channel].ContainsKey(key))
            {
                // The first callback is stored as is and later ones are combined with +=, so a
                // callback subscribed twice runs twice per notification.
                _writeSubscribers[channel][key] = callback;
            }
            else
            {
                _writeSubscribers[channel][key] += callback;
            }
        }

        public void SubscribeToChange(DatabusChannel channel, DataBusKey key, Action<DatabusObject> callback)
        {
            if (!_changeSubscribers.ContainsKey(channel))
            {
                _changeSubscribers[channel] = new Dictionary<DataBusKey, Action<DatabusObject>>();
            }

            if (!_changeSubscribers[channel].ContainsKey(key))
            {
                _changeSubscribers[channel][key] = callback;
            }
            else
            {
                _changeSubscribers[channel][key] += callback;
            }
        }

        public void UnsubscribeFromWrite(DatabusChannel channel, DataBusKey key, Action<DatabusObject> callback)
        {
            if (_writeSubscribers.ContainsKey(channel) && _writeSubscribers[channel].ContainsKey(key))
            {
                // Delegate removal takes out the last matching occurrence and leaves the delegate
                // unchanged when the callback was never added.
                _writeSubscribers[channel][key] -= callback;
                if (_writeSubscribers[channel][key] == null) _writeSubscribers[channel].Remove(key);
                if (_writeSubscribers[channel].Count == 0) _writeSubscribers.Remove(channel);
            }
        }

        public void UnsubscribeFromChange(DatabusChannel channel, DataBusKey key, Action<DatabusObject> callback)
        {
            if (_changeSubscribers.ContainsKey(channel) && _changeSubscribers[channel].ContainsKey(key))
            {
                _changeSubscribers[channel][key] -= callback;
                if (_changeSubscribers[channel][key] == null) _changeSubscribers[channel].Remove(key);
                if (_changeSubscribers[channel].Count == 0) _changeSubscribers.Remove(channel);
            }
        }

        public void Write(DatabusChannel channel, DataBusKey key, DatabusObject value)
        {
            if (!_dataStore.ContainsKey(channel))
            {
                _dataStore[channel] = new Dictionary<DataBusKey, DatabusObject>();
            }

            // Compared before overwriting: a missing key always counts as a change, otherwise the
            // boxed Values are compared by Equals, so 0.5f over 0.5f is no change, 0.5f over 0.5
            // (a double) is one, and null over null is none.
            var isValueChanged = !_dataStore[channel].ContainsKey(key) || !Equals(_dataStore[channel][key]?.Value, value?.Value);

            _dataStore[channel][key] = value;

            if (_writeSubscribers.ContainsKey(channel) && _writeSubscribers[channel].ContainsKey(key))
            {
                // Runs after the store is updated, so a callback that reads the key sees the new
                // value; this fires even when nothing changed.
                _writeSubscribers[channel][key]?.Invoke(value);
            }

            if (isValueChanged && _changeSubscribers.ContainsKey(channel) && _changeSubscribers[channel].ContainsKey(key))
            {
                _changeSubscribers[channel][key]?.Invoke(value);
            }
        }

        public bool TryRead(DatabusChannel channel, DataBusKey key, out DatabusObject databusObject)
        {
            if (_dataStore.ContainsKey(channel) && _dataStore[channel].ContainsKey(key))
            {
                databusObject = _dataStore[channel][key];
                return true;
            }
            
            // The out value is a DatabusObject with a null Value rather than null, so callers can
            // still read its Channel and Id.
            _errorManager.RaiseError(Errors.Internal, (int)InternalErrors.DatabusNonExistentKey,
                $"Channel [{channel}] Key [{key}] Not found on bus");
            databusObject = new DatabusObject(channel, key, null);
            return false;
        }

        public T Read<T>(DatabusChannel channel, DataBusKey key)
        {
            if (!TryRead(channel, key, out var databusObject))
            {
                // TryRead has already raised the missing-key error, so this only returns
                // default(T).
                return default;
            }

            // The pattern match is false for a null Value as well as for another type, and
            // performs no numeric conversion, so a stored float read as double raises the type
            // error and returns 0.
            if (databusObject.Value is T value)
            {
                return value;
            }
            
            _errorManager.RaiseError(Errors.Internal, (int)InternalErrors.DatabusUnexpectedDataType,
                $"Channel [{channel}] Key [{key}] Cannot convert value from {databusObject.Value?.GetType()} to {typeof(T)}.");
            
            return default;
        }
    }
}
