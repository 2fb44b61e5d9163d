// Stand-in for Unity's Material (UnityEngine): an asset that only carries a name here.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
