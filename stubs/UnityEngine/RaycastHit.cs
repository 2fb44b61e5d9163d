// Stand-in for Unity's RaycastHit (UnityEngine): what Physics.Raycast/BoxCast found.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Collider collider => m_Collider;
    }
}
