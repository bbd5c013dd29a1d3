using UnityEngine;

/// <summary>
/// The continue scene: set up on Start, left by the exit button.
/// </summary>
public class ContinueSceneManager : MonoBehaviour
{
    private void Start()
    {
        InitScene();
    }

    protected virtual void InitScene()
    {
    }

    public void OnExitButtonClick()
    {
        Singleton<SceneLoader>.Instance.UnloadScene("Scenes/ContinueScene");
    }
}
