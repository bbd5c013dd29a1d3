using UnityEngine;

/// <summary>
/// The offers scene; wasChoosedRetry tells it the player chose to play again.
/// </summary>
public class OffersSceneManager : MonoBehaviour
{
    public static bool wasChoosedRetry;
}
