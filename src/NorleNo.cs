/*
 * Each error or warning goes both to the Error or Warning event logger and to Unity's console.
 */
using UnityEngine;
using static SelbeDor.SelfMonitoring.Errors;

public class NorleNo
{
	public static void LogError(object message)
	{
		Error.LogEvent(message.ToString());
		Debug.LogError(message);
	}

	public static void LogWarning(object message)
	{
		Warning.LogEvent(message.ToString());
		Debug.LogWarning(message);
	}
}
