// Stand-in for Unity's Scene (UnityEngine.SceneManagement): the loaded scene's name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name => sceneName ?? "";
    }
}
