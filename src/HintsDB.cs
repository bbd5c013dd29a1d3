using UnityEngine;

/// <summary>
/// The hints the loading screen shows, one picked at random.
/// </summary>
public class HintsDB : ScriptableObject
{
    [SerializeField] private string[] hints;

    public string GetHint()
    {
        return hints[Random.Range(0, hints.Length)];
    }
}
