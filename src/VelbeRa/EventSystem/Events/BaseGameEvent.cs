/*
 * Serves as a ScriptableObject event channel: each listener registers at most once, and Raise
 * passes the value to all of them, last registered first.
 */
using System.Collections.Generic;
using VelbeRa.EventSystem.Listeners;
using UnityEngine;

namespace VelbeRa.EventSystem.Events
{
    public abstract class BaseGameEvent<T> : ScriptableObject
    {
        private readonly List<IGameEventListener<T>> eventListeners = new List<IGameEventListener<T>>();

        public void Raise(T item)
        {
            // Iterating backwards lets a listener unregister itself during its callback without
            // any other listener being skipped.
            for (int i = eventListeners.Count - 1; i >= 0; i--)
                eventListeners[i].OnEventRaised(item);
        }

        public void RegisterListener(IGameEventListener<T> listener)
        {
            if (!eventListeners.Contains(listener))
                eventListeners.Add(listener);
        }

        public void UnregisterListener(IGameEventListener<T> listener)
        {
            if (eventListeners.Contains(listener))
                eventListeners.Remove(listener);
        }
    }
}
