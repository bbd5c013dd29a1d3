using UnityEngine;
using System.IO; 
public class AwakePrefsReset : MonoBehaviour {

void Awake () 
{
		// Wipes every saved pref and the data file on each Awake.
		PlayerPrefs.DeleteAll();
		// No separator is added, so the file sits beside the folder, not inside it.
		File.Delete (Application.persistentDataPath + "dataStuff.myData");
	}
}
