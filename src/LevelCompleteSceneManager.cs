using UnityEngine;
using SA.Common.Pattern;

public class LevelCompleteSceneManager : ResultSceneManager
{
    [SerializeField] private GameObject nextLevelButton;

    protected override void InitScene()
    {
        //Label the current level as completed.
        GameplayManager.CurrentGameMode.SetAsCompleted(GameplayManager.CurrentLevel);
        //Unlock the next level so that the user can continue playing the next level when he wants.
        GameplayManager.CurrentGameMode.Unlock(GameplayManager.CurrentLevel + 1);
        // Completion and unlock are saved before the base scene setup runs.
        base.InitScene();
    }

    public void OnNextLevelButtonClick()
    {
        //If we've reached the limit of levels
        if (GameplayManager.CurrentLevel >= Singleton<PrefabReferences>.Instance.LevelModeController.GetLevelCount())
        {
            // At the last level CurrentLevel stays unchanged and the retry flag is not set before
            // OnNextButtonClick runs.
            nextLevelButton.SetActive(false);   //We don't have more levels.
        }
        else
        {
            GameplayManager.CurrentLevel++;     //Cool. Continue memeing !
            OffersSceneManager.wasChoosedRetry = true;
        }
        OnNextButtonClick();
    }

    protected override void UnloadResultScene()
    {
        const string scenePath = "Scenes/LevelCompleteScene";
        Singleton<SceneLoader>.Instance.UnloadScene(scenePath);
    }
}
