namespace VelraDor
{
	public class LeaderboardResponse<T>
	{
		public ResponseStatus responseStatus;
		public T value;

		public LeaderboardResponse (ResponseStatus responseStatus, T value = default(T))
		{
			this.responseStatus = responseStatus;
			this.value = value;
		}

		/// <summary>
		/// Only OK counts as success; ERROR and LEADERBOARD_NOT_FOUND do not.
		/// </summary>
		public bool isSuccess { get { return this.responseStatus == ResponseStatus.OK; } }
	}
}
