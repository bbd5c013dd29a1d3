// Stand-in for the game's online leaderboard server: boards kept in memory, answered at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VelraDor;

/// <summary>
/// One server shared by every instance. Boards are named per game (e.g. "REGION_TIER1"); each has
/// an id, an end time, its players' best scores and the players whose reward is claimed.
/// </summary>
public class LeaderboardServer : LeaderboardAPI
{
	private class Board
	{
		public string id = Guid.NewGuid().ToString("N");
		public string name;
		public DateTime endTime;
		public List<LeaderboardEntry> entries = new List<LeaderboardEntry>();
		public HashSet<string> claimed = new HashSet<string>();

		public bool IsOpen { get { return DateTime.UtcNow < endTime; } }
	}

	private static readonly List<Board> boards = new List<Board>();

	/// <summary>Length of a new board in seconds (LEADERBOARD_BOARD_SECONDS, default a day).</summary>
	public static double BoardSeconds { get; set; } = Setting("LEADERBOARD_BOARD_SECONDS", 86400);

	/// <summary>Players a board takes (LEADERBOARD_BOARD_SIZE, default 50).</summary>
	public static int BoardSize { get; set; } = (int)Setting("LEADERBOARD_BOARD_SIZE", 50);

	/// <summary>While true the server cannot be reached: every call fails.</summary>
	public static bool Offline { get; set; }

	/// <summary>Drops every board.</summary>
	public static void Clear()
	{
		boards.Clear();
	}

	public void JoinLeaderboard(string gameId, string playerId, string leaderboardName, Action<LeaderboardResponse<LeaderboardInfo>> callback)
	{
		if (Offline)
		{
			callback(new LeaderboardResponse<LeaderboardInfo>(ResponseStatus.ERROR));
			return;
		}
		string name = gameId + "/" + leaderboardName;
		Board board = boards.Find(b => b.name == name && b.IsOpen && b.entries.Exists(e => e.userID == playerId))
			?? boards.Find(b => b.name == name && b.IsOpen && b.entries.Count < BoardSize);
		if (board == null)
		{
			board = new Board { name = name, endTime = DateTime.UtcNow.AddSeconds(BoardSeconds) };
			boards.Add(board);
		}
		if (!board.entries.Exists(e => e.userID == playerId))
			board.entries.Add(new LeaderboardEntry(playerId, "Player " + playerId.Substring(0, Math.Min(6, playerId.Length)), 0));
		callback(Answer(board, playerId));
	}

	public void ReadLeaderboard(string playerId, string leaderboardId, Action<LeaderboardResponse<LeaderboardInfo>> callback)
	{
		Board board = boards.Find(b => b.id == leaderboardId);
		callback(Offline ? new LeaderboardResponse<LeaderboardInfo>(ResponseStatus.ERROR) : Answer(board, playerId));
	}

	/// <summary>Keeps the higher score; fails for a player not on the board or an ended board.</summary>
	public void ReportScore(string leaderboardId, string playerId, int score, Action<LeaderboardResponse<LeaderboardInfo>> callback)
	{
		Board board = boards.Find(b => b.id == leaderboardId);
		LeaderboardEntry entry = board == null ? null : board.entries.Find(e => e.userID == playerId);
		if (Offline || (board != null && (entry == null || !board.IsOpen)))
		{
			callback(new LeaderboardResponse<LeaderboardInfo>(ResponseStatus.ERROR));
			return;
		}
		if (entry != null)
			entry.SetScore(Math.Max(entry.score, score));
		callback(Answer(board, playerId));
	}

	/// <summary>Fails when offline, the board is unknown or not ended, the player is not on it, or already claimed.</summary>
	public void ClaimReward(string leaderboardId, string playerId, Action<bool> callback)
	{
		Board board = boards.Find(b => b.id == leaderboardId);
		callback(!Offline && board != null && !board.IsOpen && board.entries.Exists(e => e.userID == playerId) && board.claimed.Add(playerId));
	}

	/// <summary>A copy of the board, best score first, so the client's changes stay on its side.</summary>
	private static LeaderboardResponse<LeaderboardInfo> Answer(Board board, string playerId)
	{
		if (board == null)
			return new LeaderboardResponse<LeaderboardInfo>(ResponseStatus.LEADERBOARD_NOT_FOUND);
		List<LeaderboardEntry> entries = board.entries.OrderByDescending(e => e.score).Select(e => new LeaderboardEntry(e.userID, e.name, e.score)).ToList();
		return new LeaderboardResponse<LeaderboardInfo>(ResponseStatus.OK, new LeaderboardInfo(board.id, entries, board.claimed.Contains(playerId), board.endTime));
	}

	private static double Setting(string name, double fallback)
	{
		double value;
		return double.TryParse(Environment.GetEnvironmentVariable(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
	}
}
