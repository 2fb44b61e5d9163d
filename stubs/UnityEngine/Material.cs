// Stand-in for Unity's Material (UnityEngine): an asset that only carries a name and a colour here.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
    }
}
