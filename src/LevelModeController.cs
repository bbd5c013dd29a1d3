using UnityEngine;

/// <summary>
/// The length of each level; levels count from 1.
/// </summary>
public class LevelModeController : MonoBehaviour
{
    [SerializeField] private int[] levelLengths;

    public int GetLevelCount()
    {
        return levelLengths.Length;
    }

    public int GetLevelLenght(int level)
    {
        return levelLengths[level - 1];
    }
}
