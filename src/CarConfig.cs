/*
 * Picks the three materials for a car prefab in a given WorldType. It matches the prefab by name,
 * and falls back to the NewYork entry when the world or the car is missing.
 */
using System.Linq;
using UnityEngine;

public class CarConfig : MonoBehaviour
{
	public ConfigStruct[] tafficConfig;

	[System.Serializable]
	public class ConfigStruct
	{
		public WorldType worldType;
		public CarMaterialMapper[] materialMapper;
	}

	[System.Serializable]
	public class CarMaterialMapper
	{
		public GameObject carPrefab;
		public Material material1;
		public Material material2;
		public Material material3;
	}

	public CarMaterialMapper GetMaterialsForCar(string prefabName, WorldType worldType)
	{
		var worldTypeObj = tafficConfig.FirstOrDefault(v => v.worldType == worldType);

		if (worldTypeObj != null)
		{
			// This is a substring match, so an instance named "Taxi(Clone)" matches a carPrefab
			// named "Taxi". The first match in array order wins.
			CarMaterialMapper mats = worldTypeObj.materialMapper.FirstOrDefault(v => prefabName.Contains(v.carPrefab.name));

			if (mats != null)
				return mats;
			else
				Debug.Log("Car Not Found ");
		}

		// First throws if there is no NewYork entry or no matching car in it.
		worldTypeObj = tafficConfig.First(v => v.worldType == WorldType.NewYork);

		return worldTypeObj.materialMapper.First(v => prefabName.Contains(v.carPrefab.name));
	}
}
