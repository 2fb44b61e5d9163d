// Stand-in for Unity's ScriptableObject (UnityEngine): a data asset; CreateInstance sends Awake.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Host.Send(so, "Awake");
            return so;
        }
    }
}
