// Stand-in for Unity's RectTransform (UnityEngine): the Transform of a UI object (no layout here).
// GameObject.AddComponent<RectTransform>() replaces the object's plain Transform, as in Unity.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
    }
}
