using UnityEngine;

/// <summary>
/// Blocked while a popup on the start screen takes the keys.
/// </summary>
public class StartScreenKeysManager : MonoBehaviour
{
	private bool blocked;

	public void Block()
	{
		this.blocked = true;
	}

	public void Unblock()
	{
		this.blocked = false;
	}
}
