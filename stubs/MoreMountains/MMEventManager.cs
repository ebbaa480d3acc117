// Working replacement of the runner engine's event manager (see README).
using System;
using System.Collections.Generic;

namespace MoreMountains.Tools
{
    /// <summary>A game event known by its name, e.g. "GameStart", "LifeLost", "GameOver".</summary>
    public struct MMGameEvent
    {
        public string EventName;

        public MMGameEvent(string newName)
        {
            EventName = newName;
        }
    }

    public interface MMEventListener<T>
    {
        void OnMMEvent(T eventType);
    }

    /// <summary>Hands each triggered event to the listeners of its type, in the order they started listening.</summary>
    public static class MMEventManager
    {
        static readonly Dictionary<Type, List<object>> listeners = new Dictionary<Type, List<object>>();

        internal static void AddListener<T>(MMEventListener<T> listener)
        {
            List<object> list;
            if (!listeners.TryGetValue(typeof(T), out list))
            {
                list = new List<object>();
                listeners[typeof(T)] = list;
            }
            if (!list.Contains(listener))
            {
                list.Add(listener);
            }
        }

        internal static void RemoveListener<T>(MMEventListener<T> listener)
        {
            List<object> list;
            if (listeners.TryGetValue(typeof(T), out list))
            {
                list.Remove(listener);
            }
        }

        public static void TriggerEvent<T>(T newEvent)
        {
            List<object> list;
            if (!listeners.TryGetValue(typeof(T), out list))
            {
                return;
            }
            // Listeners destroyed without stopping to listen are dropped.
            list.RemoveAll(l => l is UnityEngine.Object o && o == null);
            foreach (MMEventListener<T> listener in list.ToArray())
            {
                listener.OnMMEvent(newEvent);
            }
        }
    }

    public static class EventRegister
    {
        public static void MMEventStartListening<T>(this MMEventListener<T> caller)
        {
            MMEventManager.AddListener(caller);
        }

        public static void MMEventStopListening<T>(this MMEventListener<T> caller)
        {
            MMEventManager.RemoveListener(caller);
        }
    }
}
