// Stand-in for the engine's UnityEvent: a list of listeners that Invoke calls in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            // A copy, so a listener may add or remove listeners while the event runs.
            foreach (var call in listeners.ToArray())
            {
                call();
            }
        }
    }
}
