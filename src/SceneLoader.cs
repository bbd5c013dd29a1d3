using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Unloads the additive scenes.
/// </summary>
public class SceneLoader : Singleton<SceneLoader>
{
    public void UnloadScene(string scenePath)
    {
        SceneManager.UnloadSceneAsync(scenePath);
    }
}
