// Stand-in for the category/action/label/value analytics service: the names come from the type
// parameters, and each event is written to the console as one line.
using UnityEngine;

namespace CA
{
	public class AnalyticsCategory<T>
	{
		public static readonly string CategoryName = typeof(T).Name;
	}

	public class AnalyticsAction<T>
	{
		public static readonly string ActionName = typeof(T).Name;
	}

	public class AnalyticsLabel<T>
	{
		public static readonly string LabelName = typeof(T).Name;

		public static void LogEvent(string category, string action)
		{
			AnalyticsLabelCustom.LogEvent(category, action, LabelName);
		}

		public static void LogEvent(string category, string action, int value)
		{
			AnalyticsLabelCustom.LogEvent(category, action, LabelName, value);
		}
	}

	public class AnalyticsLabelCustom
	{
		public static void LogEvent(string category, string action, string label)
		{
			Debug.Log("CA: " + category + "/" + action + "/" + label);
		}

		public static void LogEvent(string category, string action, string label, int value)
		{
			Debug.Log("CA: " + category + "/" + action + "/" + label + "/" + value);
		}
	}

	public class AnalyticsLabelHistogram
	{
		/// <summary>
		/// Counts value in the bucket value / bucketLength; the label is the prefix and the
		/// bucket's range, e.g. "Car-1 200-299".
		/// </summary>
		public static void LogEvent(string category, string action, int bucketLength, int value, string prefix)
		{
			int low = value / bucketLength * bucketLength;
			AnalyticsLabelCustom.LogEvent(category, action, prefix + low + "-" + (low + bucketLength - 1));
		}
	}
}
