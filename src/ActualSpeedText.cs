/*
 * Each frame shows the player's PlayerSpeedManager speed in a UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActualSpeedText : MonoBehaviour
{
	[SerializeField]
	Text text;

	void Update()
	{
		text.text = Singleton<PrefabReferences>.Instance.Player.GetComponent<PlayerSpeedManager>().Speed.ToString();
	}
}
