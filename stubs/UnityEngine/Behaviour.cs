// Stand-in for Unity's Behaviour (UnityEngine): a component that can be enabled or disabled; changing
// enabled sends OnEnable/OnDisable while its GameObject is active.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (!destroyed && gameObject != null) Engine.Refresh(this);
            }
        }
        public bool isActiveAndEnabled => enabledFlag && !destroyed && gameObject != null && gameObject.activeInHierarchy;
    }
}
