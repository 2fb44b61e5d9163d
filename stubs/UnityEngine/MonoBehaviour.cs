// Stand-in for Unity's MonoBehaviour (UnityEngine): base of the game's scripts; the engine calls their
// messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, ...) and runs their coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;   // Start sent

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (gameObject == null || !gameObject.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }
    }
}
