// Stand-in for the custom ads package's manager. Ads are not rebuilt: once the cross promotion has
// saved its images, it reports the icon files it finds for its button ads.
using System.IO;
using UnityEngine;

public class CustomAdsManager : MonoBehaviour
{
	public void LoadButtonAdsAfterDownload()
	{
		string[] icons = Directory.GetFiles(Application.persistentDataPath, "Icon*.jpg");
		for (int i = 0; i < icons.Length; i++)
			icons[i] = Path.GetFileName(icons[i]);
		Debug.Log("CustomAds: button ads from " + string.Join(", ", icons));
	}
}
