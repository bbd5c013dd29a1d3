/// <summary>
/// Reports purchase amounts to GameAnalytics.
/// </summary>
public class GAHelper : SA.Common.Pattern.Singleton<GAHelper>
{
	public void ReportDollarsSpent(int dollars)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DollarsSpent", dollars);
	}
}
