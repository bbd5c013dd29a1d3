namespace VelraDor
{
	using System;

	/// <summary>
	/// The player's reward for a place on an ended board, claimed through the server.
	/// </summary>
	public class PendingReward
	{
		private string playerID;
		private string leaderboardID;
		private int position;
		private LeaderboardType leaderboardType;
		private LeaderboardAPI leaderboardAPI;
		private int tier;
		private bool isClaimed;
		private bool isClaiming;

		public PendingReward (string playerID, string leaderboardID, int position, LeaderboardType leaderboardType, LeaderboardAPI leaderboardAPI, int tier)
		{
			this.playerID = playerID;
			this.leaderboardID = leaderboardID;
			this.position = position;
			this.leaderboardType = leaderboardType;
			this.leaderboardAPI = leaderboardAPI;
			this.tier = tier;
		}

		public int GetPosition () { return this.position; }

		public string GetLeaderboardID () { return this.leaderboardID; }

		public LeaderboardType GetLeaderboardType () { return this.leaderboardType; }

		public int GetTier () { return this.tier; }

		public bool IsClaimed () { return this.isClaimed; }

		public bool IsClaiming () { return this.isClaiming; }

		/// <summary>
		/// A failed claim leaves the reward unclaimed, so it can be claimed again.
		/// </summary>
		public void Claim (Action<bool> callback)
		{
			this.isClaiming = true;
			this.leaderboardAPI.ClaimReward (this.leaderboardID, this.playerID, (bool success) =>
			{
				this.isClaiming = false;
				this.isClaimed = success;
				callback (success);
			});
		}
	}
}
