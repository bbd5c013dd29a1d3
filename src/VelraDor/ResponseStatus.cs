/*
 * Outcome of a leaderboard request: success, failure, or no board with that id.
 */
namespace VelraDor
{
	public enum ResponseStatus
	{
		OK,
		ERROR,
		LEADERBOARD_NOT_FOUND
	}
}
