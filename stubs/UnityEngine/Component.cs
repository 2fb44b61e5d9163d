// Stand-in for Unity's Component (UnityEngine): something attached to a GameObject; forwards name,
// transform and the GetComponent family to its GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        readonly GameObject owner = Engine.constructingOwner;   // set before the subclass constructor runs
        internal bool awoken;    // Awake sent
        internal bool running;   // OnEnable sent and OnDisable not yet

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        internal override string GetName() => owner != null ? owner.name : base.GetName();
        internal override void SetName(string value) { if (owner != null) owner.name = value; else base.SetName(value); }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => owner.GetComponentInParent<T>(includeInactive);
    }
}
