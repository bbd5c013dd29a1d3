using SA.Common.Pattern;
using UnityEngine;

public class LevelFailedSceneManager : ResultSceneManager 
{
    protected override void InitScene()
    {
        // Same progress as the continue scene: score over length as a float, clamped to 0..1, so
        // 900 of 600 gives 1.
        int currentLevel = GameplayManager.CurrentLevel;
        //What's the level length.
        int levelLength = Singleton<PrefabReferences>.Instance.LevelModeController.GetLevelLenght(GameplayManager.CurrentLevel);
        //What's the players current score.
        int currentScore = Singleton<ScoreCounter>.Instance.CurrentScore;
        //Calculate the progress that the player has made in it.
        float levelProgress = Mathf.Clamp01((float)currentScore / levelLength);
        //Finally set the level progress.
        GameplayManager.CurrentGameMode.SetLevelProgress(currentLevel, levelProgress);
        //let the base class do its stuff.
        base.InitScene();
    }

    public void OnRetryButtonClick()
    {
        OffersSceneManager.wasChoosedRetry = true;
        OnNextButtonClick();
    }
}
