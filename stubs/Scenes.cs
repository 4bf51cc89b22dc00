// Stand-in for Unity's scene manager and JsonUtility (UnityEngine, .SceneManagement), written for this project's calls. Declared only; loading and JSON come with their own issue.
namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false) => "";
        public static T FromJson<T>(string json) => default;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { }
        public static void LoadScene(string sceneName) { }
        public static Scene GetActiveScene() => default;
        public static Scene GetSceneAt(int index) => default;
    }
}
