/*
 * Keeps every input subscription in a list, whether or not a Rewired player is set. Each one is
 * bound to the current player, and SetPlayer unbinds all of them from the old player and rebinds
 * them to the new one. Subscribing while no player is set only records the subscription; it takes
 * effect at the next SetPlayer.
 */
using System;
using System.Collections.Generic;
using Rewired;

namespace Dalvovo.Application.Services
{
    /// <summary>
    /// Keeps the input subscriptions by action id and binds them to the input events of the
    /// current Rewired player; SetPlayer moves them all to the new player.
    /// </summary>
    public class InputEventSystem
    {
        /// <summary>
        /// Holds the Rewired handler made for the callback, so that exact delegate can later be
        /// removed from the player.
        /// </summary>
        private class Subscription
        {
            public Action<InputEventData> Callback;
            public int ActionId;
            public InputActionEventType Type;
            public Action<InputActionEventData> Handler;
        }

        /// <summary>
        /// Duplicates are allowed. The same callback subscribed twice gets two entries and fires
        /// twice per event.
        /// </summary>
        private readonly List<Subscription> _subscriptions = new List<Subscription>();
        /// <summary>
        /// Null until SetPlayer is called.
        /// </summary>
        private Player _player;

        public void SetPlayer(Player player)
        {
            // Handlers are removed from the old player before the swap, so no event reaches both
            // players.
            foreach (var subscription in _subscriptions)
                _player?.RemoveInputEventDelegate(subscription.Handler, UpdateLoopType.Update, subscription.Type, subscription.ActionId);
            // SetPlayer(null) unbinds everything but keeps the list for a later player.
            _player = player;
            foreach (var subscription in _subscriptions)
                _player?.AddInputEventDelegate(subscription.Handler, UpdateLoopType.Update, subscription.Type, subscription.ActionId);
        }

        /// <summary>
        /// The callback runs on every update while the axis is not 0.
        /// </summary>
        public void SubscribeAxis(Action<InputEventData> callback, int actionId)
            => Subscribe(callback, actionId, InputActionEventType.AxisActive);

        public void SubscribeButtonPressed(Action<InputEventData> callback, int actionId)
            => Subscribe(callback, actionId, InputActionEventType.ButtonJustPressed);

        public void SubscribeButtonReleased(Action<InputEventData> callback, int actionId)
            => Subscribe(callback, actionId, InputActionEventType.ButtonJustReleased);

        public void UnsubscribeAxis(Action<InputEventData> callback, int actionId)
            => Unsubscribe(callback, actionId, InputActionEventType.AxisActive);

        public void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId)
            => Unsubscribe(callback, actionId, InputActionEventType.ButtonJustPressed);

        public void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId)
            => Unsubscribe(callback, actionId, InputActionEventType.ButtonJustReleased);

        private void Subscribe(Action<InputEventData> callback, int actionId, InputActionEventType type)
        {
            var subscription = new Subscription { Callback = callback, ActionId = actionId, Type = type };
            // Rewired's event data is dropped; each event passes a new, empty InputEventData.
            subscription.Handler = data => callback(new InputEventData());
            _subscriptions.Add(subscription);
            _player?.AddInputEventDelegate(subscription.Handler, UpdateLoopType.Update, type, actionId);
        }

        private void Unsubscribe(Action<InputEventData> callback, int actionId, InputActionEventType type)
        {
            // Matches callback, action id and event type together. Only the first match is
            // removed, and a subscription that is not found is ignored.
            var subscription = _subscriptions.Find(s => s.Callback == callback && s.ActionId == actionId && s.Type == type);
            if (subscription == null)
                return;
            _subscriptions.Remove(subscription);
            _player?.RemoveInputEventDelegate(subscription.Handler, UpdateLoopType.Update, type, actionId);
        }
    }
}
