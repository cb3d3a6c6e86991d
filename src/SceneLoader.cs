using UnityEngine;
using UnityEngine.SceneManagement;

// The "Loading" scene's object: it loads the scene set by SetTargetScene when it starts.
public class SceneLoader : MonoBehaviour
{
    static string targetScene;

    public static void SetTargetScene(string sceneName)
    {
        targetScene = sceneName;
    }

    void Start()
    {
        SceneManager.LoadScene(targetScene);
    }
}
