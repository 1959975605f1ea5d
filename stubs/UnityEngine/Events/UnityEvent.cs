// Stand-in of UnityEngine.Events (UnityAction, UnityEventBase, UnityEvent): listeners are kept in order and really called.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _calls = new List<Delegate>();

        internal void AddCall(Delegate call)
        {
            if (call != null)
            {
                _calls.Add(call);
            }
        }

        internal void RemoveCall(Delegate call)
        {
            _calls.RemoveAll(c => c.Equals(call));
        }

        // A copy, so listeners added or removed while the event runs take effect next time.
        internal Delegate[] Calls()
        {
            return _calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            _calls.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity's UnityEvent, this stub has no RemoveListener for parameterless listeners.
        /// </summary>
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke()
        {
            foreach (UnityAction call in Calls())
            {
                call();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls())
            {
                call(arg0);
            }
        }
    }
}
