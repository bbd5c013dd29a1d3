namespace VelraDor
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// One board as the server gave it: its rows, whether the player's reward on it is claimed,
	/// and when it ends.
	/// </summary>
	public class LeaderboardInfo
	{
		public string leaderboardID;
		public List<LeaderboardEntry> entries;
		public bool isClaimed;
		private DateTime endTime;

		public LeaderboardInfo (string leaderboardID, List<LeaderboardEntry> entries, bool isClaimed, DateTime endTime)
		{
			this.leaderboardID = leaderboardID;
			this.entries = entries;
			this.isClaimed = isClaimed;
			this.endTime = endTime;
		}

		/// <summary>
		/// Whole seconds until the board ends, rounded down, so an ended board gives less than 0.
		/// </summary>
		public long GetTimeLeft ()
		{
			return (long)Math.Floor ((this.endTime - DateTime.UtcNow).TotalSeconds);
		}
	}
}
