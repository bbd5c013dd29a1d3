namespace VelraDor
{
	public enum LeaderboardType
	{
		/// <summary>
		/// Sole member with value 0, so it is also every field's default.
		/// </summary>
		REGION_TIER
	}
}
