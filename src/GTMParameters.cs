/*
 * Exposes the game's remotely configured values as static properties, each of which reads its key
 * from GoogleTagManagerPlugin.Instance on every access, so nothing is cached here and a changed
 * container value is seen on the next read. Simple values go straight through the plugin's typed
 * getters. The four table properties build a fresh parser object on each access and turn any
 * construction exception into null. The next-update properties all slice one semicolon-separated
 * remote string by position through GetNextUpdateOfferInfo.
 */
using UnityEngine;

/**
 * This class is responsible for wrapping all remote setting of game. 
 */ 
public class GTMParameters {
	/// <summary>
	/// Each getter passes its key text and false to the plugin, so the quoted key, including any
	/// spaces as in "Container Version", decides which remote value is read, not the property name.
	/// </summary>
	public static string CrossPromoLink { get { return GoogleTagManagerPlugin.Instance.GetString("CrossPromoLink", false); } }
	public static string ExperimentKey { get { return GoogleTagManagerPlugin.Instance.GetString("expKey", false); } }
	public static int ContainerVersion { get { return GoogleTagManagerPlugin.Instance.GetInt("Container Version", false); } }
	public static string AdmobIdBanner { get { return GoogleTagManagerPlugin.Instance.GetString("AdmobIdBanner", false); } }
	public static string AdmobIdStatic { get { return GoogleTagManagerPlugin.Instance.GetString("AdmobIdStatic", false); } }
	public static string AdmobIdRewarded { get { return GoogleTagManagerPlugin.Instance.GetString("AdmobIdRewarded", false); } }

	public static bool IsMicroAnalyticsEnabled { get { return GoogleTagManagerPlugin.Instance.GetBool("MA_Enable", false); } }
	public static int MicroAnalyticsSendTimeSpan { get { return GoogleTagManagerPlugin.Instance.GetInt("MA_SendTimeSpan", false); } }
	public static int MicroAnalyticsPacksLimit { get { return GoogleTagManagerPlugin.Instance.GetInt("MA_PacksLimit", false); } }
	public static string MicroAnalyticsURL { get { return GoogleTagManagerPlugin.Instance.GetString("MA_URL", false); } }

	public static int AdTimeAfterGameInstalled { get { return GoogleTagManagerPlugin.Instance.GetInt("AdTimeAfterGameInstalled", false); } }
	public static int AdTimeBetweenAds { get { return GoogleTagManagerPlugin.Instance.GetInt("AdTimeBetweenAds", false); } }

	public static string LocalNotificationConfig { get { return GoogleTagManagerPlugin.Instance.GetString("LocalNotificationConfig", false); } }

	public static float VipRateOnKeyProp { get { return GoogleTagManagerPlugin.Instance.GetFloat("VipRateOnKeyProp", false); } }

	public static bool EnableBannerAds { get { return GoogleTagManagerPlugin.Instance.GetBool("EnableBannerAds", false); } }

	public static float InterstitialAfterStartFrequency { get { return GoogleTagManagerPlugin.Instance.GetFloat("InterstitialAfterStartFrequency", false); } }

	public static bool EnableHouseAds { get { return GoogleTagManagerPlugin.Instance.GetBool("EnableHouseAds", false); } }

	public static bool EnableNotifications { get { return GoogleTagManagerPlugin.Instance.GetBool("EnableNotifications", false); } }

    public static int CheckpointDuration { get { return GoogleTagManagerPlugin.Instance.GetInt("CheckpointDuration", false); }}

    public static float AdmobHeyzapProb { get { return GoogleTagManagerPlugin.Instance.GetFloat("AdmobHeyzapProb", false); } }

	public static bool PreReleaseMode { get { return GoogleTagManagerPlugin.Instance.GetBool("PreReleaseMode", false); } }

	public static string CPMVideo { get { return GoogleTagManagerPlugin.Instance.GetString("CPMVideo", false); } }
	public static string CPMFullscreen { get { return GoogleTagManagerPlugin.Instance.GetString("CPMFullscreen", false); } }
	public static string CPMBanner { get { return GoogleTagManagerPlugin.Instance.GetString("CPMBanner", false); } }

	public static string InAppPromoHalfDiscountProducts { get { return GoogleTagManagerPlugin.Instance.GetString("InAppPromoHalfDiscountProducts", false); } }

	public static bool InAppPromoHalfDiscountInStartScreenVisible { get { return GoogleTagManagerPlugin.Instance.GetBool("InAppPromoHalfDiscountInStartScreenVisible", false); } }

	public static bool InAppPromoHalfDiscountInStoreVisible { get { return GoogleTagManagerPlugin.Instance.GetBool("InAppPromoHalfDiscountInStoreVisible", false); } }

	/// <summary>
	/// Private raw source for the next-update getters below; its semicolon-separated fields are
	/// read by position, not by name.
	/// </summary>
	static string NextUpdateOfferInfo { get { return GoogleTagManagerPlugin.Instance.GetString("NextUpdateOfferInfo", false); } }

	public static bool IsChristmas { get { return GoogleTagManagerPlugin.Instance.GetBool("IsChristmas", false); } }

	public static bool IsInterstitialInsteadOfVideo { get { return GoogleTagManagerPlugin.Instance.GetBool("IsInterstitialInsteadOfVideo", false); } }

    public static float CustomLeaderboardsForceRefreshTime { get { return GoogleTagManagerPlugin.Instance.GetFloat("CustomLeaderboardsForceRefreshTime", false); } }
    public static bool CustomLeaderboardsEnabled { get { return GoogleTagManagerPlugin.Instance.GetBool("CustomLeaderboardsEnabled", false); } }
    public static string CustomLeaderboardsURL { get { return GoogleTagManagerPlugin.Instance.GetString("CustomLeaderboardsURL", false); } }

	public static int InAppPromoHalfDiscountDaySpan {
        get
        {
            // Clamps the span to at least one day: a remote value of 0 or -3 becomes 1, while 7
            // stays 7.
            int daySpan = GoogleTagManagerPlugin.Instance.GetInt("InAppPromoHalfDiscountDaySpan", false);
            return daySpan < 1 ? 1 : daySpan;
        }
    }

    /// <summary>
    /// A new RemoteCarStatsDBv2 is constructed, and the remote text parsed again, on every read, so
    /// callers that use it repeatedly should keep the result. If parsing throws, for example on a
    /// non-numeric field, the exception is swallowed and null is returned, so callers must check
    /// for null.
    /// </summary>
    public static RemoteCarStatsDBv2 CarStatsDB
    {
        get 
        {
            try
            {
                return new RemoteCarStatsDBv2();
            }
            catch 
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Same pattern as CarStatsDB: a fresh parse on each read, and null on any exception.
    /// </summary>
    public static RemoteCityStatsDB CityStatsDB
    {
        get
        {
            try
            {
                return new RemoteCityStatsDB();
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Same fresh-object, null-on-exception pattern; what RefundsDB parses is defined in its own
    /// class.
    /// </summary>
    public static RefundsDB RefundsDB
    {
        get
        {
            try
            {
                return new RefundsDB();
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Same pattern; a non-numeric frequency token makes the constructor throw, which surfaces here
    /// as null.
    /// </summary>
    public static RemoteDailyGiftFrequencies DailyGiftFrequencies
    {
        get
        {
            try
            {
                return new RemoteDailyGiftFrequencies();
            }
            catch
            {
                return null;
            }
        }
    }

    // Next update related getters
    public static bool NextUpdateReady
    {
        get 
        {
            try
            {
                // The field at the READY position must be text that bool.Parse accepts, such as
                // "true" or "False". A missing or empty field gives false, and any other text
                // makes bool.Parse throw, which the catch also turns into false.
                string nextUpdateReady = GetNextUpdateOfferInfo((int)NextUpdateInfo.READY);
                if (nextUpdateReady != null && nextUpdateReady.Length > 0)
                    return bool.Parse(nextUpdateReady);
                else
                    return false;
                
            }
            catch
            {
                return false;
            }
        }
    }
    /// <summary>
    /// These return null when the offer string has too few fields to reach the requested position.
    /// </summary>
    public static string LiveVersionNumber { get { return GetNextUpdateOfferInfo((int)NextUpdateInfo.LIVE_VERSION); } }
    public static string NextUpdateVersionNumber { get { return GetNextUpdateOfferInfo((int)NextUpdateInfo.NEXT_VERSION); } }
    /// <summary>
    /// The remote text carries line breaks as the two characters backslash and n; they are replaced
    /// with the platform newline, so "A\nB" displays on two lines.
    /// </summary>
    public static string LiveUpdateDescription { get { return GetNextUpdateOfferInfo((int)NextUpdateInfo.LIVE_DESCRIPTION).Replace("\\n", System.Environment.NewLine); } }
    public static string NextUpdateDescription { get { return GetNextUpdateOfferInfo((int)NextUpdateInfo.NEXT_DESCRIPTION).Replace("\\n", System.Environment.NewLine); } }

    /// <summary>
    /// Splits the whole offer string on ';' and returns the field at index i, unchanged and
    /// untrimmed. For "a;b", index 1 returns "b" and index 2 returns null. Any exception during the
    /// read or the split also gives null.
    /// </summary>
    private static string GetNextUpdateOfferInfo(int i)
    {
        try
        {

            string[] splitted = NextUpdateOfferInfo.Split(new char[] { ';' });
            if (splitted != null && splitted.Length > i)
                return splitted[i];
            else
                return null;
        }
        catch
        {
            return null;
        }
    }

}
