using GameAnalyticsSDK;


namespace SelbeDor
{
	/// <summary>
	/// Root of the "Transaction" event tree, built the same way as Other; Purchased takes its label
	/// from the caller, as SelfMonitoring.Errors.Error does.
	/// </summary>
	public class Transaction : CA.AnalyticsCategory<Transaction>
	{
		public Transaction() {}

		public class InApp : CA.AnalyticsAction<Transaction.InApp>
		{
			public InApp() {}

			public class Purchased : CA.AnalyticsLabelCustom
			{
				public Purchased() {}

				public static void LogEvent(string value)
				{
					CA.AnalyticsLabelCustom.LogEvent(CategoryName, ActionName, value);

					MicroAnalytics.MicroAnalytics.LogEvent(CategoryName, ActionName, value, null);

					GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CategoryName, ActionName, value));
				}
			}
		}
	}
}
