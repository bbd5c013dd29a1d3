using UnityEngine;

public class PlayerSpeedManager : MonoBehaviour
{
	/// <summary>
	/// Plain auto-property with no clamping; it reads 0 until something sets it.
	/// </summary>
	public float Speed { get; set; }
}
