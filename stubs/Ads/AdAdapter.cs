// Stand-in for the ad plug-in's adapter: ads are not rebuilt, IAPManager only names the type.
public class AdAdapter
{
}
