namespace VelraDor
{
	public class LeaderboardDefinition
	{
		/// <summary>
		/// Defaults to REGION_TIER, the enum's only and zero value.
		/// </summary>
		public LeaderboardType leaderboardType;
	}
}
