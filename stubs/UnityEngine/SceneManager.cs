// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): LoadScene takes effect at the start of the
// next frame: the scene's objects are destroyed and Host.SceneBuilder builds the named scene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene(Engine.activeScene);
    }
}
