using UnityEngine;

public static class VIP
{
	public static void SetAccountAsVIP()
	{
		// Stores 1 under VIP_ACCOUNT; repeated calls leave that same value.
		PlayerPrefs.SetInt("VIP_ACCOUNT", 1);
	}
}
