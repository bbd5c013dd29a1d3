/*
 * Sends game economy and self-monitoring events to up to three analytics back ends at once: the CA
 * base classes, MicroAnalytics and the GameAnalytics SDK. Nested classes mirror a category, action
 * and label hierarchy. Each class inherits a generic CA base keyed on itself, so CategoryName,
 * ActionName and LabelName are read from those base types rather than passed in. Callers invoke a
 * static LogEvent or LogAll on the innermost class, and each call fans out in turn with no shared
 * state. Car indexes become labels of the form "Car-" plus GetSelbeDorOrder of the index, and some
 * paths add one to the index first.
 */
namespace SelbeDor
{
	/// <summary>
	/// Groups three kinds of economy data: currency sources, car unlock times and cash per minute.
	/// </summary>
	public class Economy : CA.AnalyticsCategory<Economy>
	{
		/// <summary>
		/// Each label below reports the amount to all three back ends. The GameAnalytics resource
		/// event always uses currency "Cash" and item type "Reward". Its item id is a hard-coded
		/// string, not LabelName, so it must be kept in step by hand if a class is renamed.
		/// </summary>
		public class CurrencySources : CA.AnalyticsAction<CurrencySources>
		{
			public class VideoGift : CA.AnalyticsLabel<VideoGift>
			{
				public static void LogEvent(int value)
				{
					// The CA call is given only the category and action; the label comes from the
					// generic base this class inherits.
					CA.AnalyticsLabel<VideoGift>.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CurrencySources>.ActionName, value);
                    SelbeDor.MicroAnalytics.MicroAnalytics.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CurrencySources>.ActionName, CA.AnalyticsLabel<VideoGift>.LabelName, value);
                    GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Cash", value, "Reward", "VideoGift");
                }
			}
			public class FreeGift : CA.AnalyticsLabel<FreeGift>
			{
				public static void LogEvent(int value)
				{
					CA.AnalyticsLabel<FreeGift>.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CurrencySources>.ActionName, value);
                    SelbeDor.MicroAnalytics.MicroAnalytics.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CurrencySources>.ActionName, CA.AnalyticsLabel<FreeGift>.LabelName, value);
                    GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Cash", value, "Reward", "FreeGift");
                }
			}
			public class Interstitial : CA.AnalyticsLabel<Interstitial>
			{
				public static void LogEvent(int value)
				{
					CA.AnalyticsLabel<Interstitial>.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CurrencySources>.ActionName, value);
					SelbeDor.MicroAnalytics.MicroAnalytics.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CurrencySources>.ActionName, CA.AnalyticsLabel<Interstitial>.LabelName, value);
					// Interstitial is the only currency source that also sends a design event. Its
					// id joins category, action and label with colons, in the form
					// "{category}:{action}:{label}".
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CurrencySources>.ActionName, CA.AnalyticsLabel<Interstitial>.LabelName), value);
					GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Cash", value, "Reward", "Interstitial");
				}
			}
            public class Gameplay : CA.AnalyticsLabel<Gameplay>
            {
                public static void LogEvent(int value)
                {
                    CA.AnalyticsLabel<Gameplay>.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CurrencySources>.ActionName, value);
                    SelbeDor.MicroAnalytics.MicroAnalytics.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CurrencySources>.ActionName, CA.AnalyticsLabel<Gameplay>.LabelName, value);
                    GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Cash", value, "Reward", "Gameplay");
                }
            }
		}


		/// <summary>
		/// This action and CarUnlockTimeInGame have the same body apart from the action type, so
		/// the two are told apart only by ActionName.
		/// </summary>
		public class CarUnlockTimeWithMenus : CA.AnalyticsAction<CarUnlockTimeWithMenus>
		{
			public class CarBought : CA.AnalyticsLabelCustom
			{
				/// <summary>
				/// Unlike LogAll and CarNotPlayed, the index is passed to GetSelbeDorOrder without
				/// the one-based shift, so callers decide which base boughtCarIndex uses.
				/// </summary>
				public static void LogEvent(int boughtCarIndex, int timeInMinutes)
				{
					// The "Car-" label is built separately for each back end. MicroAnalytics
					// instead gets the fixed label "CarBought", with the car label and the time
					// placed in its dictionary.
					CA.AnalyticsLabelCustom.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CarUnlockTimeWithMenus>.ActionName, "Car-" + CommonMethods.GetSelbeDorOrder(boughtCarIndex), timeInMinutes);
                    SelbeDor.MicroAnalytics.MicroAnalytics.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CarUnlockTimeWithMenus>.ActionName, "CarBought", new System.Collections.Generic.Dictionary<string, object>
                    { 
                        {"boughtCarIndex", "Car-" + CommonMethods.GetSelbeDorOrder(boughtCarIndex) },
                        {"timeInMinutes", timeInMinutes }
                    });
                    // Reported as a Complete progression, with category, action and car label as
                    // its three parts and timeInMinutes as the score.
                    GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CarUnlockTimeWithMenus>.ActionName, "Car-" + CommonMethods.GetSelbeDorOrder(boughtCarIndex), timeInMinutes);
                }
			}
		}


        public class CarUnlockTimeInGame : CA.AnalyticsAction<CarUnlockTimeInGame>
        {
            public class CarBought : CA.AnalyticsLabelCustom
            {
                public static void LogEvent(int boughtCarIndex, int timeInMinutes)
                {
                    // As in the menus variant, boughtCarIndex reaches GetSelbeDorOrder with no one
                    // added.
                    CA.AnalyticsLabelCustom.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CarUnlockTimeInGame>.ActionName, "Car-" + CommonMethods.GetSelbeDorOrder(boughtCarIndex), timeInMinutes);
                    SelbeDor.MicroAnalytics.MicroAnalytics.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CarUnlockTimeInGame>.ActionName, "CarBought", new System.Collections.Generic.Dictionary<string, object>
                    {
                        {"boughtCarIndex", "Car-" + CommonMethods.GetSelbeDorOrder(boughtCarIndex) },
                        {"timeInMinutes", timeInMinutes }
                    });
                    GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CarUnlockTimeInGame>.ActionName, "Car-" + CommonMethods.GetSelbeDorOrder(boughtCarIndex), timeInMinutes);
                }
            }
        }


        public class CashPerMinuteInGame : CA.AnalyticsAction<CashPerMinuteInGame>
        {
            /// <summary>
            /// LogAll is the only way to reach Average and Histogram, because both are private. It
            /// adds one to carIndex once, so both get the same shifted value. For example, carIndex
            /// 0 is reported as GetSelbeDorOrder(1), giving labels "Car-" plus that order plus "
            /// Average".
            /// </summary>
            public static void LogAll(int carIndex, int value, int bucketLength)
            {
                carIndex++;
                Average.LogEvent(carIndex, value);
                Histogram.LogEvent(carIndex, value, bucketLength);
            }

            private class Average : CA.AnalyticsLabelCustom
            {
                public static void LogEvent(int carIndex, int value)
                {
                    // The CA label puts the car and " Average" together in one string, while
                    // MicroAnalytics keeps the label "Average" and places the car in its
                    // dictionary.
                    CA.AnalyticsLabelCustom.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CashPerMinuteInGame>.ActionName, "Car-" + CommonMethods.GetSelbeDorOrder(carIndex) + " Average", value);
                    SelbeDor.MicroAnalytics.MicroAnalytics.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CashPerMinuteInGame>.ActionName, "Average", new System.Collections.Generic.Dictionary<string, object>
                    {
                        {"carIndex", "Car-" + CommonMethods.GetSelbeDorOrder(carIndex) },
                        {"value", value }
                    });
                    // The design event id puts the combined car label in the third,
                    // colon-separated position.
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CashPerMinuteInGame>.ActionName, "Car-" + CommonMethods.GetSelbeDorOrder(carIndex) + " Average"), value);
                }
            }
            private class Histogram : CA.AnalyticsLabelHistogram
            {
                public static void LogEvent(int carIndex, int value, int bucketLength)
                {
                    // The label prefix ends in a space, and bucketLength and value are passed to
                    // the CA histogram unchanged. Nothing is sent to MicroAnalytics or
                    // GameAnalytics on this path.
                    CA.AnalyticsLabelHistogram.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CashPerMinuteInGame>.ActionName, bucketLength, value, "Car-" + CommonMethods.GetSelbeDorOrder(carIndex) + " ");
                }
            }

            public class CarNotPlayed : CA.AnalyticsLabelCustom
            {
                public static void LogEvent(int carIndex)
                {
                    // Adds one to the index, as LogAll does, so index 2 is reported as
                    // GetSelbeDorOrder(3).
                    carIndex++;
                    // Sends a fixed value of 0, because this event only marks the car.
                    CA.AnalyticsLabelCustom.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CashPerMinuteInGame>.ActionName, "Car-" + CommonMethods.GetSelbeDorOrder(carIndex) + " NotPlayed", 0);
                    // MicroAnalytics gets the shifted index itself as its number, not the "Car-"
                    // label.
                    SelbeDor.MicroAnalytics.MicroAnalytics.LogEvent(CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CashPerMinuteInGame>.ActionName, "CarNotPlayed", carIndex);
                    // Uses Start status with no score, unlike the Complete events, which carry the
                    // unlock time.
                    GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, CA.AnalyticsCategory<Economy>.CategoryName, CA.AnalyticsAction<CashPerMinuteInGame>.ActionName, "Car-" + CommonMethods.GetSelbeDorOrder(carIndex) + " NotPlayed");
                }
            }
        }
    }

    /// <summary>
    /// Category for problems the game reports about itself, split into errors and warnings.
    /// </summary>
    public class SelfMonitoring : CA.AnalyticsCategory<SelfMonitoring>
    {
        public class Errors : CA.AnalyticsAction<Errors>
        {
            public class Error : CA.AnalyticsLabelCustom
            {
                public static void LogEvent(string value)
                {
                    // Calls the CA overload that takes no number, so the message text itself
                    // becomes the label.
                    CA.AnalyticsLabelCustom.LogEvent(CA.AnalyticsCategory<SelfMonitoring>.CategoryName, CA.AnalyticsAction<Errors>.ActionName, value);
                    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, value);
                }
            }

            public class Warning : CA.AnalyticsLabelCustom
            {
                public static void LogEvent(string value)
                {
                    // Warnings go only to GameAnalytics, with Warning severity; neither CA nor
                    // MicroAnalytics sees them.
                    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Warning, value);
                }
            }
        }
    }
}
