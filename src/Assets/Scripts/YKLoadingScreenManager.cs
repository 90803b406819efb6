using UnityEngine.SceneManagement;

/// <summary>
/// Loads a level (plainly, no loading screen in between).
/// </summary>
public static class YKLoadingScreenManager
{
    public static void LoadScene(string sceneToLoad)
    {
        SceneManager.LoadScene(sceneToLoad);
    }
}
