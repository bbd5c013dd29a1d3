namespace VelraDor
{
	using System;

	/// <summary>
	/// The leaderboard server's calls; each answer comes through the callback.
	/// </summary>
	public interface LeaderboardAPI
	{
		/// <summary>
		/// Puts the player on an open board of that name with room (a new one if none) and gives it.
		/// </summary>
		void JoinLeaderboard (string gameId, string playerId, string leaderboardName, Action<LeaderboardResponse<LeaderboardInfo>> callback);

		void ReadLeaderboard (string playerId, string leaderboardId, Action<LeaderboardResponse<LeaderboardInfo>> callback);

		/// <summary>
		/// The server keeps the higher of the stored and the reported score.
		/// </summary>
		void ReportScore (string leaderboardId, string playerId, int score, Action<LeaderboardResponse<LeaderboardInfo>> callback);

		/// <summary>
		/// Marks the player's reward on an ended board claimed; false when it cannot (already
		/// claimed, unknown board or player, not ended, no connection).
		/// </summary>
		void ClaimReward (string leaderboardId, string playerId, Action<bool> callback);
	}
}
