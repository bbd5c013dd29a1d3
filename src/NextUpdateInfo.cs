/// <summary>
/// Field order of GTMParameters' "NextUpdateOfferInfo" string.
/// </summary>
public enum NextUpdateInfo
{
	READY,
	LIVE_VERSION,
	NEXT_VERSION,
	LIVE_DESCRIPTION,
	NEXT_DESCRIPTION
}
