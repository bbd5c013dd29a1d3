/// <summary>
/// Scene names per platform: this is the mobile build, whose scenes keep the paths as given.
/// </summary>
public static class TVFilter
{
    public static string GetRealName(string scenePath)
    {
        return scenePath;
    }
}
