public class CarDefinitions
{
	/// <summary>
	/// Sixteen values, Car1 to Car16, whose underlying ints run 0 to 15.
	/// </summary>
	public enum CarEnum
	{
		Car1, Car2, Car3, Car4, Car5, Car6, Car7, Car8,
		Car9, Car10, Car11, Car12, Car13, Car14, Car15, Car16
	}
}
