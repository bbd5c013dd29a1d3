/*
 * Maps each WorldType to arrow and bar colours, and falls back to the NewYork entry when a world
 * has no entry of its own.
 */
using System.Linq;
using UnityEngine;

public class ArrowsConfig : MonoBehaviour
{
	[SerializeField]
	ConfigStruct[] arrowsConfig;

	[System.Serializable]
	public class ConfigStruct
	{
		public WorldType worldType;
		public Color ArrowColor = Color.white;
		public Color BarColor = Color.white;
	}

	public ConfigStruct GetArrowsConfig(WorldType worldType)
	{
		ConfigStruct res = arrowsConfig.FirstOrDefault(v => v.worldType == worldType);

		// First throws if the array has no NewYork entry either.
		if (res == null)
			res = arrowsConfig.First(v => v.worldType == WorldType.NewYork);

		return res;
	}
}
