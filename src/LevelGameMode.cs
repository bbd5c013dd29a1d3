using UnityEngine;

/// <summary>
/// Level mode: each level's completed and unlocked marks and its progress, kept in PlayerPrefs.
/// </summary>
public class LevelGameMode
{
    public void SetAsCompleted(int level)
    {
        PlayerPrefs.SetInt("Level" + level + "Completed", 1);
    }

    public void Unlock(int level)
    {
        PlayerPrefs.SetInt("Level" + level + "Unlocked", 1);
    }

    public void SetLevelProgress(int level, float progress)
    {
        PlayerPrefs.SetFloat("Level" + level + "Progress", progress);
    }
}
