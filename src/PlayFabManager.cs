/*
 * Downloads cross-promotion data: a JSON games list and a notification config, then the images the
 * list needs. The text goes into PlayerPrefs and the images into persistentDataPath. Everything
 * runs through one HttpRequestPlayFab component, one request at a time. Its OnRequestFinished
 * callback is reassigned for each stage: first the title files, then the images. Update sends an
 * image request only while canDownloadContent is true, and each finished download sets it true
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using RenbeTix;
using CrossPromoSimpleJSON;

public class PlayFabManager : Singleton<PlayFabManager>
{
	private const string GAME_NAME = "DC";
	private const bool LOCAL_IP = false;

	[SerializeField]
	string Key;
	/// <summary>
	/// Title files still to fetch. Index 0 is the one in flight and is removed when its response
	/// arrives.
	/// </summary>
	private List<string> requestKeys = new List<string>();

	private List<GamesInfo> gamesInfo = new List<GamesInfo>();

	string platformID = "";
	bool isImageDownloaded = false;
	/// <summary>
	/// howManyLoad counts images written to disc. imageQuantity is the queue length once the games
	/// list has been parsed.
	/// </summary>
	int howManyLoad;
	int imageQuantity;

	/// <summary>
	/// For example, the link + "DC" + "Android" + "/". platformID stays empty until StartDownload
	/// runs.
	/// </summary>
	private string FolderUrl { get { return (Debug.isDebugBuild) ? GTMParameters.CrossPromoLink + GAME_NAME + platformID + "/" : GTMParameters.CrossPromoLink + GAME_NAME + platformID + "/"; } }
	private string ImagesUrl { get { return this.FolderUrl + "images/"; } }
	HttpRequestPlayFab fileRequest;
	/// <summary>
	/// Image names waiting to download. Index 0 is the one requested, which is why SaveImageOnDisc
	/// removes it first.
	/// </summary>
	List<string> imagesFileNameToDownload = new List<string>();
	/// <summary>
	/// True only while no image request is in flight and the games list has been processed.
	/// </summary>
	bool canDownloadContent = false;
	bool wasDownloadStarted = false;

	private string localNotificationFile = "NotificationConfig.json";
	private string contentVersionKey = "Version";

	public string notificationJSONString { get { return PlayerPrefs.GetString("LocalNotificationConfigJSON", string.Empty); } }

	private void Awake()
	{
		base.Awake();
		// Keeps Update from requesting images before OnGetTitleFinished has queued them.
		canDownloadContent = false;
	}
	
	private void Start()
	{
		// Called by name, so renaming LoadContent breaks this call.
		Invoke ("LoadContent", 0.5f);
	}

	private void LoadContent()
	{
		// This component must exist before StartDownload, which sends through it at once.
		fileRequest = this.gameObject.AddComponent<HttpRequestPlayFab>();
		
		this.howManyLoad = 0;
		StartDownload();
	}
	
	private void Update()
	{
		if (this.canDownloadContent && this.imagesFileNameToDownload.Count > 0) 
		{
			// Clearing the gate first stops later frames from sending another request before
			// SaveImageOnDisc runs.
			this.canDownloadContent = false;

			Debug.Log("url " + this.ImagesUrl + this.imagesFileNameToDownload[0]);
			this.GetFile(this.ImagesUrl + this.imagesFileNameToDownload[0]);
		}
	}

	public void StartDownload()
	{
		platformID = "Android";

		this.GetTitleFiles();
	}

	public void GetFile(string URL)
	{
		this.fileRequest.SendRequest(URL, 60f, null);
		this.fileRequest.OnRequestFinished = this.SaveImageOnDisc;
	}

	public void LoadButtonAfterDownload()
	{
		// Fires only once every queued image has been handled, whether it was saved or failed.
		if(this.imagesFileNameToDownload.Count == 0)
		{
			FindObjectOfType<CustomAdsManager>().LoadButtonAdsAfterDownload();
		}
	}

	public bool IsAllDownload()
	{
		// Failed downloads never add to howManyLoad: with 3 queued and 1 failing, 2 ≠ 3 gives
		// false. Before any list is parsed, both are 0 and the result is true.
		if (howManyLoad == imageQuantity)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Builds gamesInfo from the new list and queues images for entries that the stored list lacks
	/// or holds with another Version, matched by GameName.
	/// </summary>
	private void OnGetTitleFinished()
	{
		string dataJsonString = PlayerPrefs.GetString("NEW_CROSSPROMO_GAMES_INFO_JSON_STRING", string.Empty);

		if (!string.IsNullOrEmpty(dataJsonString))
		{
			try
			{
				JSONArray jsonTitleDataArray = (JSONArray)JSONNode.Parse(dataJsonString);
				for (int i = 0; i < jsonTitleDataArray.Count; i++)
				{
					// An entry is added only if GameName, GameID, Probability and Version are all
					// present. HaveIcon defaults to false.
					if(jsonTitleDataArray.AsArray[i]["GameName"] != null
						&& jsonTitleDataArray.AsArray[i]["GameID"] != null
						&& jsonTitleDataArray.AsArray[i]["Probability"] != null
						&& jsonTitleDataArray.AsArray[i]["Version"] != null)
					{
						gamesInfo.Add(new GamesInfo(jsonTitleDataArray.AsArray[i]["GameName"].Value, jsonTitleDataArray.AsArray[i]["GameID"].Value,
							jsonTitleDataArray.AsArray[i]["HaveIcon"] != null ? jsonTitleDataArray.AsArray[i]["HaveIcon"].AsBool : false,
							jsonTitleDataArray.AsArray[i]["Probability"].AsFloat, jsonTitleDataArray.AsArray[i]["Version"].AsFloat));
					}
					else
					{
						Debug.LogError("CrossPromo: JSON Error : " + (jsonTitleDataArray.AsArray[i]["GameName"] != null) + ":" + (jsonTitleDataArray.AsArray[i]["GameID"] != null)+
							":" + (jsonTitleDataArray.AsArray[i]["Probability"] != null)+":" + (jsonTitleDataArray.AsArray[i]["Version"] != null));
					}

					// The stored entry with the same GameName, whose images are the ones on disc.
					JSONArray oldGamesInfoArray = (JSONArray)JSONNode.Parse(PlayerPrefs.GetString("CROSSPROMO_GAMES_INFO_JSON_STRING", "[]"));
					JSONNode oldGameInfo = null;
					for (int j = 0; oldGamesInfoArray != null && j < oldGamesInfoArray.Count; j++)
						if (oldGamesInfoArray.AsArray[j]["GameName"].Value == jsonTitleDataArray.AsArray[i]["GameName"].Value)
							oldGameInfo = oldGamesInfoArray.AsArray[j];
					// This runs for every entry, even ones not added to gamesInfo. For example,
					// stored Version 1.0 against new 1.1 queues FullScreen<GameName>.jpg, plus
					// Icon<GameName>.jpg when HaveIcon is true.
					if (string.IsNullOrEmpty(PlayerPrefs.GetString("CROSSPROMO_GAMES_INFO_JSON_STRING")) ||
						oldGameInfo == null ||
						!Mathf.Approximately(jsonTitleDataArray.AsArray[i]["Version"].AsFloat, oldGameInfo["Version"].AsFloat))
					{
						this.imagesFileNameToDownload.Add("FullScreen" + jsonTitleDataArray.AsArray[i]["GameName"].Value + ".jpg");
						if (jsonTitleDataArray.AsArray[i]["HaveIcon"] != null && jsonTitleDataArray.AsArray[i]["HaveIcon"].AsBool)
							this.imagesFileNameToDownload.Add("Icon" + jsonTitleDataArray.AsArray[i]["GameName"].Value + ".jpg");
					}
				}

				// The new list becomes the stored one only after the whole loop succeeds, so the
				// next launch compares against it.
				PlayerPrefs.SetString("CROSSPROMO_GAMES_INFO_JSON_STRING", dataJsonString);
			}
			catch (Exception e)
			{
				Debug.LogError("CrossPromo: on json parsing " + e.Message + " ::: " + e.StackTrace);
				// After a parse error both lists are cleared, so the next run finds no stored list
				// and queues every game's images.
				PlayerPrefs.SetString("NEW_CROSSPROMO_GAMES_INFO_JSON_STRING", string.Empty);
				PlayerPrefs.SetString("CROSSPROMO_GAMES_INFO_JSON_STRING",string.Empty);
			}
			// This also runs after an exception, so images queued before the failure still
			// download.
			imageQuantity = imagesFileNameToDownload.Count;
			this.canDownloadContent = true;
		}
		else
		{
			Debug.LogError("CrossPromo: empty or null json" + string.IsNullOrEmpty(dataJsonString));
		}
	}

	private void SaveImageOnDisc()
	{
		string errorMessage = this.fileRequest.p_errorMessage;
		bool success = fileRequest.p_error == HttpRequestPlayFab.RequestError.NONE;

		// The head is removed whatever the outcome, so a failed image is not retried this session.
		var imageNameToDownload = this.imagesFileNameToDownload[0];

		this.imagesFileNameToDownload.RemoveAt(0);

		if (success)
		{
			try
			{
				string imageFilePath = Application.persistentDataPath + "/" + imageNameToDownload;
				// Rejects names that resolve outside persistentDataPath, such as names containing
				// "../".
				if (!IsInsideFolder(Application.persistentDataPath, imageFilePath))
					throw new IOException("Invalid image file name: " + imageNameToDownload);
				File.WriteAllBytes(imageFilePath, fileRequest.p_fileData);
				Debug.Log("CrossPromo saving file : " + imageNameToDownload);
				howManyLoad += 1;
			}
			catch (Exception e)
			{
				success = false;
				Debug.LogWarning(e.Message);
			}

		}
		if(!success)
		{
			Debug.LogWarning(errorMessage + " : " + imageNameToDownload);
		}

		this.canDownloadContent = true;

		LoadButtonAfterDownload();
	}

	private static bool IsInsideFolder(string baseFolder, string path)
	{
		// The trailing separator stops "/data/app2" from matching the base "/data/app".
		// "/data/app/../x.jpg" resolves to "/data/x.jpg" and fails.
		string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.Ordinal);
	}

	private void GetTitleFiles()
	{
		this.requestKeys = new List<string>();
		this.requestKeys.Add(this.Key);
		this.requestKeys.Add(localNotificationFile);

		this.fileRequest.OnRequestFinished = OnGetTitleDataSuccess;
		Debug.Log("bbb " + FolderUrl + this.requestKeys[0]);
		this.fileRequest.SendRequest(FolderUrl + this.requestKeys[0], 60f, null);
	}

	private void OnGetTitleDataSuccess()
	{
		string finishedKey = this.requestKeys[0];
		bool success = fileRequest.p_error == HttpRequestPlayFab.RequestError.NONE;

		// A failed request still uses up its key, so the chain goes on to the next file.
		this.requestKeys.RemoveAt(0);

		Debug.Log("Title " + finishedKey);

		if (success)
		{
			if (finishedKey.Equals(this.Key))
			{
				var dataJsonString = System.Text.Encoding.UTF8.GetString(this.fileRequest.p_fileData);
				PlayerPrefs.SetString("NEW_CROSSPROMO_GAMES_INFO_JSON_STRING", dataJsonString);
			}
			else if (finishedKey.Equals(localNotificationFile))
			{
				var notificationsJsonString = System.Text.Encoding.UTF8.GetString(this.fileRequest.p_fileData);
				PlayerPrefs.SetString("LocalNotificationConfigJSON", notificationsJsonString);
			}
			else
			{
				Debug.LogError("CrossPromo: Title Data wrong; key: " + finishedKey + " left: " + String.Join(",", requestKeys.ToArray()));
			}
		}
		else
		{
			Debug.LogWarning(this.fileRequest.p_errorMessage);
		}

		if (this.requestKeys.Count > 0)
		{
			this.fileRequest.OnRequestFinished = OnGetTitleDataSuccess;
			this.fileRequest.SendRequest(FolderUrl + this.requestKeys[0], 60f, null);
		}
		else
		{
			// Runs only after the last title request, successful or not, which is when the games
			// list is processed.
			this.OnGetTitleFinished();
		}
	}
}
