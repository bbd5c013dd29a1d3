namespace RenbeTix
{
	public class UrlCountryChecker
	{
		/// <summary>
		/// Country token of the entry that applies to every country without its own.
		/// </summary>
		public const string DEFAULT_COUNTRY = "DEFAULT";
	}
}
