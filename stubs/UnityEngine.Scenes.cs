// A plain stand-in for Unity's UI text and scene loading, not Unity itself.
namespace UnityEngine.UI
{
    public class Text : Component { public string text; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        // There are no scene files: the example hands in what builds each scene in code.
        public static System.Action<string> sceneBuilder;
        static Scene active;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            foreach (var g in Engine.objects.ToArray()) Object.DestroyImmediate(g);
            active.name = sceneName;
            sceneBuilder(sceneName);
            foreach (var g in Engine.objects.ToArray()) if (g.activeInHierarchy) foreach (var b in g.Behaviours) b.Enable();
        }
    }
}
