/*
 * Keeps one flat list of listeners, each tagged with its owner, event name and delegate. Dispatch
 * walks the list in the order listeners were added and calls those whose name matches and whose
 * delegate fits the dispatched argument types. The sender is not used for matching. RemoveListener
 * compares owners by reference, so the object passed to AddListener is the one to pass when
 * removing.
 */
using System;
using System.Collections.Generic;

namespace SoulEngine
{
    /// <summary>
    /// Named events: listeners are kept by owner and called in the order added, when their argument
    /// types match the dispatch.
    /// </summary>
    public static class EventControl
    {
        class Listener
        {
            public object Owner;
            public string Name;
            public Delegate Callback;
            /// <summary>
            /// Set on removal so that a dispatch already walking its snapshot skips a listener that
            /// an earlier callback removed.
            /// </summary>
            public bool Removed;
        }

        static readonly List<Listener> _listeners = new List<Listener>();

        public static void AddListener(object owner, string eventName, Action callback)
        {
            Add(owner, eventName, callback);
        }

        public static void AddListener<T>(object owner, string eventName, Action<T> callback)
        {
            Add(owner, eventName, callback);
        }

        public static void AddListener<T1, T2>(object owner, string eventName, Action<T1, T2> callback)
        {
            Add(owner, eventName, callback);
        }

        static void Add(object owner, string eventName, Delegate callback)
        {
            _listeners.Add(new Listener { Owner = owner, Name = eventName, Callback = callback });
        }

        /// <summary> Drops every listener of the owner. </summary>
        public static void RemoveListener(object owner)
        {
            foreach (Listener listener in _listeners.FindAll(l => l.Owner == owner))
            {
                listener.Removed = true;
                _listeners.Remove(listener);
            }
        }

        public static void Dispatch(object sender, string eventName)
        {
            foreach (Action call in Calls<Action>(eventName))
            {
                call();
            }
        }

        public static void Dispatch<T>(object sender, string eventName, T arg)
        {
            foreach (Action<T> call in Calls<Action<T>>(eventName))
            {
                call(arg);
            }
        }

        public static void Dispatch<T1, T2>(object sender, string eventName, T1 arg1, T2 arg2)
        {
            foreach (Action<T1, T2> call in Calls<Action<T1, T2>>(eventName))
            {
                call(arg1, arg2);
            }
        }

        /// <summary> A copy taken at dispatch; a listener removed meanwhile is skipped. </summary>
        static IEnumerable<T> Calls<T>(string eventName) where T : Delegate
        {
            // ToArray takes a snapshot, so a listener added by a callback is first called on the
            // next dispatch.
            foreach (Listener listener in _listeners.ToArray())
            {
                // The type test means a listener added as Action<int> is not called by
                // Dispatch<long>, nor by a dispatch without arguments.
                if (!listener.Removed && listener.Name == eventName && listener.Callback is T call)
                {
                    yield return call;
                }
            }
        }
    }
}
