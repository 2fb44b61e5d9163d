// Stand-in for Unity's UnityEventTools (UnityEditor.Events): the editor API that stores persistent calls in a
// UnityEvent, as wiring it in the inspector does; the host uses it when it builds scenes and prefabs.
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) =>
            unityEvent.AddPersistent(call, null);

        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) =>
            unityEvent.AddPersistent(call, new object[] { argument });
    }
}
