// Stand-in for Unity's UnityEvent (UnityEngine.Events): persistent calls (what a scene or prefab stores:
// target, method, optional argument; copied by Instantiate with the target re-pointed) run first, then the
// runtime listeners added by AddListener (not copied by Instantiate).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall
        {
            public object target;
            public MethodInfo method;
            public object[] arguments;
        }

        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        internal void AddPersistent(Delegate call, object[] arguments)
        {
            if (call == null) throw new ArgumentNullException(nameof(call));
            persistentCalls.Add(new PersistentCall { target = call.Target, method = call.Method, arguments = arguments });
        }

        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (PersistentCall p in persistentCalls.ToArray())
            {
                // A call whose target object was destroyed is skipped, as in Unity.
                if (p.target is Object o && o == null) continue;
                try { p.method.Invoke(p.method.IsStatic ? null : p.target, p.arguments ?? eventArgs); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        // The copy Instantiate makes: persistent calls only, targets inside the copied hierarchy re-pointed.
        internal UnityEventBase CopyFor(IDictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall p in persistentCalls)
            {
                object target = p.target is Object o && map.TryGetValue(o, out Object mapped) ? mapped : p.target;
                copy.persistentCalls.Add(new PersistentCall { target = target, method = p.method, arguments = p.arguments });
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
            foreach (UnityAction l in listeners.ToArray()) l();
        }
    }
}
