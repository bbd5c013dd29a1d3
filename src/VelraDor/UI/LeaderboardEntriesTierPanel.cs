/*
 * Draws the tier strip above the leaderboard: icons up to the player's tier use active sprites,
 * the others inactive ones, and a marker moves onto the selected tier. ButtonTier shows the
 * leaderboard screen for the player's own tier and the tier info screen for any other.
 */
namespace VelraDor.UI
{
	using VelraDor;
	using UnityEngine;
	using UnityEngine.UI;

	public class LeaderboardEntriesTierPanel : MonoBehaviour
	{
		[SerializeField]
		LeaderboardVisualManager leaderboardsScreen;
		[SerializeField]
		TierInfoVisualManager tiersScreen;

		[SerializeField]
		Image[] tiers;

		[SerializeField]
		Image[] tierIcons;
		[SerializeField]
		Sprite[] tierActiveSprites;
		[SerializeField]
		Sprite[] tierInActiveSprites;
		[SerializeField]
		RectTransform selection;


		private int selectedTier;


		/// <summary>
		/// -1 resets the selection to the player's tier clamped to [0, max]; any other value keeps
		/// selectedTier as ButtonTier set it, and the argument is not stored.
		/// </summary>
		public void RefreshVisuals(int tier = -1)
		{
			if(tier == -1)
			{
				this.selectedTier = Mathf.Clamp(LeaderboardsManager.TierDataProvider.GetCurrentTier (), 0, LeaderboardsManager.TierDataProvider.GetMaxTier ());
			}

			this.SetColors ();
			this.SetSelection ();
		}

		void SetColors()
		{
			var playerTier = LeaderboardsManager.TierDataProvider.GetCurrentTier ();
			for (int i = 0; i < this.tiers.Length; i++)
			{
				// Catches index errors when the icon or sprite arrays are shorter than tiers, logs
				// the index and goes on with the next tier.
				try
				{
					if (i <= playerTier)
					{
						this.tierIcons [i].sprite = this.tierActiveSprites [i];
					}
					else
					{
						this.tierIcons [i].sprite = tierInActiveSprites [i];
					}
				}
				catch
				{
					Debug.LogError ("This tier is probably not set up correctly in LeaderboardsManager. Tier index: " + i);
				}
			}
		}

		void SetSelection()
		{
			this.selection.position = this.tiers [this.selectedTier].rectTransform.position;
		}

		public void ButtonTier(int tier)
		{
			this.selectedTier = tier;
			if (tier == LeaderboardsManager.TierDataProvider.GetCurrentTier ())
			{
				this.leaderboardsScreen.gameObject.SetActive (true);
				this.tiersScreen.gameObject.SetActive(false);
			}
			else
			{
				this.leaderboardsScreen.gameObject.SetActive (false);
				this.tiersScreen.gameObject.SetActive(true);
				this.tiersScreen.SetTierInfo(this.selectedTier);
			}
			this.RefreshVisuals (this.selectedTier);
		}
	}
}
