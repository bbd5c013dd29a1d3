namespace VelraDor
{
	using System.Collections.Generic;

	/// <summary>
	/// What the entries screen reads of a board.
	/// </summary>
	public interface LeaderboardDataContainer
	{
		List<LeaderboardEntry> GetLeaderboardEntries();
	}
}
