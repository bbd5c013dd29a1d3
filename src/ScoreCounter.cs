using System;

/// <summary>
/// The score of the running session; OnCashOrScoreChanged tells the displays to refresh.
/// </summary>
public class ScoreCounter : Singleton<ScoreCounter>
{
    public static Action OnCashOrScoreChanged = () => { };

    public int CurrentScore;
}
