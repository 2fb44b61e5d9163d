// Stand-in for Unity's message dispatch (UnityEngine): calls a message (Awake, Update, OnParticleCollision...)
// by name on the target's class or its base classes, whatever its access; an exception is logged, not thrown.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Send(object target, string message, params object[] args)
        {
            if (target == null) return;
            args ??= Array.Empty<object>();
            MethodInfo m = FindMessage(target.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (Exception e) { Debug.LogException(e, target as Object); }
        }

        static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (messageCache.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo noArgs = null;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argCount) { found = m; break; }
                    if (n == 0 && noArgs == null) noArgs = m;
                }
            found ??= noArgs;
            messageCache[key] = found;
            return found;
        }
    }
}
