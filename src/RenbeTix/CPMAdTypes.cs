namespace RenbeTix
{
	/// <summary>
	/// The ad types ECommerceTracker keeps a CPM list for.
	/// </summary>
	public enum CPMAdTypes
	{
		VIDEO,
		FULLSCREEN,
		BANNER
	}
}
