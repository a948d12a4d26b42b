/*
 * Routes game events through one static dictionary from EventID to a multicast delegate. Every
 * AddListener and RemoveListener overload funnels into Add or Remove, and each Broadcast overload
 * fetches the id's delegate through Get, cast to the Action type its arguments imply, and invokes
 * it.
 */
using System;
using System.Collections.Generic;

namespace MisaVan
{
    /// <summary>
    /// The game's event bus. Each id keeps its listeners in the order they were added; a listener
    /// added twice runs twice, and RemoveListener takes one registration of an equal delegate away.
    /// </summary>
    public static class EventDispatcher
    {
        private static readonly Dictionary<EventID, Delegate> listeners = new Dictionary<EventID, Delegate>();

        private static void Add(EventID id, Delegate callback)
        {
            listeners.TryGetValue(id, out Delegate current);
            // Delegate.Combine throws ArgumentException if the stored delegate has another type,
            // e.g. an Action<int> added to an id that already holds an Action, so each id takes
            // listeners of one signature only.
            listeners[id] = Delegate.Combine(current, callback);
        }

        private static void Remove(EventID id, Delegate callback)
        {
            if (listeners.TryGetValue(id, out Delegate current))
            {
                // Delegate.Remove drops the last matching registration; when the final one is gone
                // the value becomes null but the key stays in the dictionary.
                listeners[id] = Delegate.Remove(current, callback);
            }
        }

        /// <summary>
        /// With no listener the broadcast does nothing.
        /// </summary>
        private static T Get<T>(EventID id) where T : Delegate
        {
            listeners.TryGetValue(id, out Delegate current);
            // A stored delegate of another Action type also gives null here, so Broadcast<int> on
            // an id holding Action<float> silently does nothing.
            return current as T;
        }

        public static void AddListener(EventID id, Action callback)
        {
            Add(id, callback);
        }

        public static void AddListener<T>(EventID id, Action<T> callback)
        {
            Add(id, callback);
        }

        public static void AddListener<T1, T2>(EventID id, Action<T1, T2> callback)
        {
            Add(id, callback);
        }

        public static void AddListener<T1, T2, T3>(EventID id, Action<T1, T2, T3> callback)
        {
            Add(id, callback);
        }

        public static void RemoveListener(EventID id, Action callback)
        {
            Remove(id, callback);
        }

        public static void RemoveListener<T>(EventID id, Action<T> callback)
        {
            Remove(id, callback);
        }

        public static void RemoveListener<T1, T2>(EventID id, Action<T1, T2> callback)
        {
            Remove(id, callback);
        }

        public static void RemoveListener<T1, T2, T3>(EventID id, Action<T1, T2, T3> callback)
        {
            Remove(id, callback);
        }

        public static void Broadcast(EventID id)
        {
            // The delegate is fetched before it is invoked, so listeners added or removed during
            // the call affect only later broadcasts, not this one.
            Get<Action>(id)?.Invoke();
        }

        public static void Broadcast<T>(EventID id, T param)
        {
            Get<Action<T>>(id)?.Invoke(param);
        }

        public static void Broadcast<T1, T2>(EventID id, T1 param1, T2 param2)
        {
            Get<Action<T1, T2>>(id)?.Invoke(param1, param2);
        }

        public static void Broadcast<T1, T2, T3>(EventID id, T1 param1, T2 param2, T3 param3)
        {
            Get<Action<T1, T2, T3>>(id)?.Invoke(param1, param2, param3);
        }
    }
}
