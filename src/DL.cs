using UnityEngine;

public static class DL
{
	/// <summary>
	/// Passes the message unchanged to Debug.Log, with no prefix or filtering.
	/// </summary>
	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
