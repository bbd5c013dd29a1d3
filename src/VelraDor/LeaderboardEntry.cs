namespace VelraDor
{
	/// <summary>
	/// One player's row on a board; the position is given by the client from the scores.
	/// </summary>
	public class LeaderboardEntry
	{
		public string userID { get; private set; }
		public string name { get; private set; }
		public int score { get; private set; }
		public int position { get; private set; }

		public LeaderboardEntry (string userID, string name, int score)
		{
			this.userID = userID;
			this.name = name;
			this.score = score;
		}

		public void SetScore (int score)
		{
			this.score = score;
		}

		public void SetPosition (int position)
		{
			this.position = position;
		}
	}
}
