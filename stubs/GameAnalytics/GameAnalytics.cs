// Stand-in for the GameAnalytics SDK: each event is written to the console as one line.
using UnityEngine;

namespace GameAnalyticsSDK
{
	/// <summary>
	/// Unlike the SDK's enums, which start with Undefined = 0 and have more members (such as Sink),
	/// these number only their listed members from 0.
	/// </summary>
	public enum GAResourceFlowType { Source }

	public enum GAProgressionStatus { Start, Complete }

	public enum GAErrorSeverity { Warning, Error }

	public static class GameAnalytics
	{
		public static void NewDesignEvent(string eventName)
		{
			Send("Design", eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Send("Design", eventName, eventValue);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Send("Resource", flowType, currency, amount, itemType, itemId);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
		{
			Send("Progression", progressionStatus, progression01, progression02, progression03);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
		{
			Send("Progression", progressionStatus, progression01, progression02, progression03, score);
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			Send("Business", currency, amount, itemType, itemId, cartType);
		}

		public static void NewErrorEvent(GAErrorSeverity severity, string message)
		{
			Send("Error", severity, message);
		}

		private static void Send(params object[] parts)
		{
			Debug.Log("GA: " + string.Join("/", parts));
		}
	}
}
