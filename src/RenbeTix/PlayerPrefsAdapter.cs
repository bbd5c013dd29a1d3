using UnityEngine;

namespace RenbeTix
{
	public class PlayerPrefsAdapter
	{
		private const string COUNTRY = "COUNTRY";

		/// <summary>
		/// The player's country code, or the default country when none is stored.
		/// </summary>
		public static string Country { get { return PlayerPrefs.GetString(COUNTRY, UrlCountryChecker.DEFAULT_COUNTRY); } }
	}
}
