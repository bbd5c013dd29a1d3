/*
 * Shows a reward label between leaderboard rows and toggles a car picture, replacing its sprite
 * only when the car is shown.
 */
namespace VelraDor.UI
{
	using VelraDor;
	using CrimsonLocalizator;

	using UnityEngine;
	using UnityEngine.UI;

	public class LeaderboardEntriesSeparator : MonoBehaviour
	{
		[SerializeField]
		private Text reward;
		[SerializeField]
		private Image car;

		public void SetRewardText(string text)
		{
			reward.text = text;
		}

		public void SetCarImage(bool isCar, Sprite carSprite)
		{
			this.car.gameObject.SetActive (isCar);
			if ( isCar)
			{
				this.car.sprite = carSprite;
			}
		}
	}
}
