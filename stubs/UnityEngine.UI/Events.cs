// Stand-in for the engine's UnityEngine.Events (no engine is served here), kept beside the UI
// widgets that raise them: listener lists invoked in order; listeners added during an Invoke run
// from the next Invoke on.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        private readonly List<TAction> listeners = new List<TAction>();

        public void AddListener(TAction call) => listeners.Add(call);

        public void RemoveListener(TAction call) => listeners.Remove(call);

        public void RemoveAllListeners() => listeners.Clear();

        protected TAction[] Listeners => listeners.ToArray();
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            foreach (UnityAction call in Listeners)
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Listeners)
            {
                call(arg0);
            }
        }
    }
}
