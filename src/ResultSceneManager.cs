using UnityEngine;

/// <summary>
/// A result scene: set up on Start, unloaded by the next button.
/// </summary>
public class ResultSceneManager : MonoBehaviour
{
    private void Start()
    {
        InitScene();
    }

    protected virtual void InitScene()
    {
    }

    public void OnNextButtonClick()
    {
        UnloadResultScene();
    }

    protected virtual void UnloadResultScene()
    {
        Singleton<SceneLoader>.Instance.UnloadScene("Scenes/ResultScene");
    }
}
