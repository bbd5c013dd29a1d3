using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The car store: its items and the cars bought through in-app purchases.
/// </summary>
public class StoreManager : Singleton<StoreManager>
{
	public StoreDB StoreDB;

	public void CarBoughtFromIAP(CarDefinitions.CarEnum car)
	{
		Singleton<PrefsDataFacade>.Instance.BuyCar(car);
	}
}

public class StoreDB : ScriptableObject
{
	[SerializeField] private List<StoreItem> items;

	public List<StoreItem> GetItems()
	{
		return items;
	}
}

[Serializable]
public class StoreItem
{
	[SerializeField] private string name;
	[SerializeField] private float premiumCarPrice;    //In dollars

	public string GetName()
	{
		return name;
	}

	public float GetPremiumCarPrice()
	{
		return premiumCarPrice;
	}
}
