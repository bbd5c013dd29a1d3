/// <summary>
/// One game of the cross-promotion list.
/// </summary>
public class GamesInfo
{
	/// <summary>
	/// All five fields are readonly, so they are set only by the constructor.
	/// </summary>
	public readonly string gameName;
	public readonly string gameId;
	public readonly bool haveIcon;
	public readonly float probability;
	public readonly float version;

	public GamesInfo(string gameName, string gameId, bool haveIcon, float probability, float version)
	{
		this.gameName = gameName;
		this.gameId = gameId;
		this.haveIcon = haveIcon;
		this.probability = probability;
		this.version = version;
	}
}
