/// <summary>
/// An enum with one named member, NewYork, whose value is 0.
/// </summary>
public enum WorldType
{
	NewYork
}
