using UnityEngine;

/// <summary>
/// The player's cash and bought cars, kept in PlayerPrefs.
/// </summary>
public class PrefsDataFacade : Singleton<PrefsDataFacade>
{
	public void AddTotalCash(int cash)
	{
		PlayerPrefs.SetInt("TOTAL_CASH", PlayerPrefs.GetInt("TOTAL_CASH") + cash);
	}

	public void ForceSaveAfterPause()
	{
		PlayerPrefs.Save();
	}

	public void BuyCar(CarDefinitions.CarEnum car)
	{
		PlayerPrefs.SetInt("CAR_BOUGHT_" + car, 1);
	}
}
