// Plain stand-in for the Unity engine: UnityEngine.SceneManagement. There are no scenes to load:
// LoadScene only logs "[SceneManager] LoadScene <name>"; the scene objects stay as they are.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Debug.Log("[SceneManager] LoadScene " + sceneName);
    }
}
