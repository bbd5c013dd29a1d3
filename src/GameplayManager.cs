using System;

/// <summary>
/// The session's events and the level being played in the current game mode.
/// </summary>
public static class GameplayManager
{
    public static Action OnSessionStarted = () => { };
    public static Action OnPlayerCrash = () => { };
    public static Action OnContinueUsed = () => { };

    public static int CurrentLevel;
    public static LevelGameMode CurrentGameMode = new LevelGameMode();
}
