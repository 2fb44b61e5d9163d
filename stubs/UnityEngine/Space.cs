// Stand-in for Unity's Space enum (UnityEngine): the frame Transform.Rotate/Translate work in.
namespace UnityEngine
{
    public enum Space { Self = 1 }
}
