public static class OrdinalExtension
{
	/// <summary>
	/// 1 gives "1st", 2 "2nd", 3 "3rd", 11 to 13 "11th" to "13th", 21 "21st".
	/// </summary>
	public static string Ordinal(this int number)
	{
		int lastTwo = number % 100;
		int last = number % 10;
		string suffix = lastTwo >= 11 && lastTwo <= 13 ? "th" : last == 1 ? "st" : last == 2 ? "nd" : last == 3 ? "rd" : "th";
		return number + suffix;
	}
}
