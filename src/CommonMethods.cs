using System.Globalization;

public static class CommonMethods
{
	/// <summary>
	/// The car's number in analytics labels ("Car-N"): the index as given, so callers choose its base.
	/// </summary>
	public static string GetSelbeDorOrder(int index)
	{
		return index.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Groups thousands with spaces: 1000000 gives "1 000 000".
	/// </summary>
	public static string GetCashStringWithSpacing(int cash)
	{
		return cash.ToString("#,0", new NumberFormatInfo { NumberGroupSeparator = " " });
	}
}
