// Stand-in for Unity's Camera (UnityEngine): Camera.main, a perspective projection (vertical fieldOfView, aspect)
// for ViewportPointToRay. Nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;
        public float nearClipPlane = 0.3f;

        /// <summary>The first enabled camera on an active scene object; one tagged "MainCamera" is preferred.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c == null || !c.enabled) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        float TanHalfFov => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>A ray from the near plane through the viewport point (0..1, 0..1).</summary>
        public Ray ViewportPointToRay(Vector3 pos)
        {
            float t = TanHalfFov;
            Vector3 local = new Vector3((pos.x * 2f - 1f) * t * aspect, (pos.y * 2f - 1f) * t, 1f);
            Vector3 dir = transform.rotation * local;
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
    }
}
