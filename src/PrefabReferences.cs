using UnityEngine;

/// <summary>
/// Scene references that scripts reach through Singleton&lt;PrefabReferences&gt;.Instance.
/// </summary>
public class PrefabReferences : Singleton<PrefabReferences>
{
	public GameObject Player;
	public InAppInfoDB InAppInfoDB;
	public InAppPromoManager InAppPromoManager;
	public LevelModeController LevelModeController;
}
