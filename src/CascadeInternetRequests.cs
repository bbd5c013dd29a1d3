using UnityEngine;
using VelraDor;

public class CascadeInternetRequests : MonoBehaviour
{
	/// <summary>
	/// Logs in to the leaderboards at once.
	/// </summary>
	public void LoginToRankingInstant()
	{
		LeaderboardsManager leaderboards = FindObjectOfType<LeaderboardsManager>();
		if (leaderboards == null)
		{
			Debug.LogWarning("LoginToRankingInstant: no LeaderboardsManager in the scene");
			return;
		}
		Debug.Log("LoginToRankingInstant");
		leaderboards.Login();
	}
}
