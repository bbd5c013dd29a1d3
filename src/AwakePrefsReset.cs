/*
 * On Awake, wipes all PlayerPrefs and deletes the saved data file.
 */
using UnityEngine;
using System.IO; 
public class AwakePrefsReset : MonoBehaviour {

void Awake () 
{
		PlayerPrefs.DeleteAll();
		File.Delete (Application.persistentDataPath + "/dataStuff.myData");
	}
}
