/*
 * Fills a scroll list with one row per entry from a LeaderboardDataContainer and adds reward
 * separators at rank edges. Init must run before RefreshLeaderboardData, which updates the tier
 * header and starts a coroutine. After one frame the coroutine reuses or creates rows, hides the
 * extra ones, and after another frame scrolls to the local player's row. Rows and separators are
 * pooled and never destroyed, so each refresh only reassigns and toggles them.
 */
namespace VelraDor.UI
{
	using System.Collections;
	using System.Collections.Generic;
	using System;

	using UnityEngine;
	using UnityEngine.UI;

	using VelraDor;
	using CrimsonLocalizator;

	public class LeaderboardEntriesManager : MonoBehaviour
	{
		#region UI ATTRIBUTES
		[SerializeField]
		private GameObject entryPrefab;

		[SerializeField]
		private GameObject separatorPrefab;

		[SerializeField]
		private Transform contentParent;

		[SerializeField]
		private Transform inactiveEntriesHolder;

		[SerializeField]
		private ScrollRect scrollRect;

		[SerializeField]
		private GameObject changeNamePopup;

		[SerializeField]
		private LeaderboardEntriesTierPanel tierPanel;

		[SerializeField]
		private Text tierTitle;

		[SerializeField]
		private Image[] tierTitleStars;
		#endregion


		#region BBDD ATTRIBUTES
		private LeaderboardType leaderboardType;
		private LeaderboardDataContainer leaderboard;
		/// <summary>
		/// Grows only; row i shows entry i, and rows past the data count are hidden.
		/// </summary>
		private List<LeaderboardEntryItem> visualEntries;
		/// <summary>
		/// Keyed by row index (position - 1); each separator sits right above its row.
		/// </summary>
		private Dictionary<int,LeaderboardEntriesSeparator> separators;
		#endregion

		public void Init(LeaderboardDataContainer leaderboard, LeaderboardType leaderboardType)
		{
			this.leaderboard = leaderboard;
			this.leaderboardType = leaderboardType;
		}

		public void RefreshLeaderboardData()
		{
			this.SetTierPanel ();
			StartCoroutine(this.AddEntriesInNextFrame());
		}

		void SetTierPanel()
		{
			this.tierPanel.RefreshVisuals();
			var playerTier = LeaderboardsManager.TierDataProvider.GetCurrentTier ();
			this.tierTitle.text = LeaderboardsManager.TierDataProvider.GetTierName (playerTier);
			this.tierTitle.color = LeaderboardsManager.TierDataProvider.GetTierColor (playerTier);
			foreach(var star in this.tierTitleStars)
			{
				star.color = LeaderboardsManager.TierDataProvider.GetTierColor (playerTier);
			}
		}

		private IEnumerator AddEntriesInNextFrame()
		{
			yield return null;

			if (this.visualEntries == null)
			{
				this.visualEntries = new List<LeaderboardEntryItem> ();
			}
			if (this.separators == null)
			{
				this.separators = new Dictionary<int, LeaderboardEntriesSeparator>();
			}

			var dataEntries = leaderboard.GetLeaderboardEntries();
			var leaderboardEntriesLayout = this.GetComponentInChildren<VerticalLayoutGroup> (true);
			for (int i = 0; i < dataEntries.Count; i++)
			{
				var dataEntry = dataEntries [i];

				// The separator for position i+1 is placed before the row is created, so a new
				// separator lands above the row appended next.
				SetSeparatorIfNeeded (i+1, leaderboardEntriesLayout);

				if(this.visualEntries.Count <=  i)
				{
					this.visualEntries.Add (GameObject.Instantiate (this.entryPrefab).GetComponent<LeaderboardEntryItem> ());
					this.visualEntries [i].transform.SetParent (leaderboardEntriesLayout.transform, false);
				}
				// The button is added once per pooled row and opens the rename popup; it is
				// enabled only on the local player's row.
				if(this.visualEntries [i].gameObject.GetComponent<Button>() == null)
				{
					this.visualEntries [i].gameObject.AddComponent<Button> ();
					this.visualEntries [i].gameObject.GetComponent<Button> ().onClick.AddListener (() =>
					{
						changeNamePopup.SetActive(true);
					});
				}
				var isLocalUser = this.DoesIDBelongsToPlayer (dataEntry.userID);
				this.visualEntries [i].gameObject.GetComponent<Button> ().enabled = isLocalUser;
				this.visualEntries [i].SetValues (dataEntry.position, dataEntry.name, dataEntry.score, isLocalUser);
				this.visualEntries [i].gameObject.SetActive (true);

				// A separator kept from an earlier refresh is hidden when its position no longer
				// has an edge reward.
				if(this.separators.ContainsKey(i))
				{
					this.separators [i].gameObject.SetActive (this.GetRewardIfEdgePosition (i+1) != null);
				}
			}
			// Rows beyond the new count are hidden with their separators, not destroyed.
			for (int i =  dataEntries.Count; i < this.visualEntries.Count; i++)
			{
				this.visualEntries [i].gameObject.SetActive (false);
				if(this.separators.ContainsKey(i) && this.separators[i] != null)
				{
					this.separators [i].gameObject.SetActive (false);
				}
			}

			yield return null;
			this.CenterPlayer ();
		}

		private bool DoesIDBelongsToPlayer(string id)
		{
			return LeaderboardsManager.LeaderboardDataContainerProvider.DoesIDBelongsToPlayer(id);
		}

		private void SetSeparatorIfNeeded(int positionInLeaderboard, VerticalLayoutGroup gridLayoutGroup)
		{
			var reward = this.GetRewardIfEdgePosition (positionInLeaderboard);
			if (reward != null)
			{
				GameObject separatorObject = null;
				LeaderboardEntriesSeparator separator = null;
				var isNew = !this.separators.ContainsKey(positionInLeaderboard-1);
				if(this.separators.ContainsKey(positionInLeaderboard-1))
				{
					separatorObject = this.separators [positionInLeaderboard - 1].gameObject;
					separator = this.separators [positionInLeaderboard - 1];
				}
				else
				{
					separatorObject = GameObject.Instantiate (this.separatorPrefab);
					separator = separatorObject.GetComponent<LeaderboardEntriesSeparator> ();
					this.separators.Add (positionInLeaderboard-1, separator);
				}

				// The car picture shows only when the reward unlocks a car and tiers remain to
				// complete; the sprite belongs to the current tier.
				var isCar = reward.DoesUnlockCar() && LeaderboardsManager.TierDataProvider.GetCompletedTiers() < LeaderboardsManager.TierDataProvider.GetMaxTier();
				Sprite carSprite = null;
				if(isCar)
				{
					carSprite = LeaderboardsManager.TierDataProvider.GetCarSprite (LeaderboardsManager.TierDataProvider.GetCurrentTier ());
				}

				separator.SetCarImage (isCar, carSprite);
				separator.SetRewardText (reward.GetRewardName());
				// SetParent appends a new separator at the end of the layout and leaves a reused one in
				// its place. A new one goes above the row added next, or right above its row if it is there.
				separatorObject.transform.SetParent (gridLayoutGroup.transform, false);
				if (isNew && this.visualEntries.Count >= positionInLeaderboard)
				{
					separatorObject.transform.SetSiblingIndex (this.visualEntries [positionInLeaderboard-1].transform.GetSiblingIndex ());
				}
			}
		}

		private RewardManager.Reward GetReward(int positionInLeaderboard)
		{
			return RewardManager.Instance.GetReward (positionInLeaderboard, this.leaderboardType, LeaderboardsManager.TierDataProvider.GetCurrentTier());
		}

		private RewardManager.Reward GetRewardIfEdgePosition(int positionInLeaderboard)
		{
			return RewardManager.Instance.GetRewardIfEdgePosition (positionInLeaderboard, this.leaderboardType, LeaderboardsManager.TierDataProvider.GetCurrentTier());
		}

		public void CenterPlayer()
		{
			if (this.visualEntries != null && this.visualEntries.Count > 0)
			{
				LeaderboardEntryItem localUserEntryItem = this.visualEntries.Find(x => x.IsLocalUser());
				if (localUserEntryItem != null)
				{
					// The sibling index counts separators and hidden rows too. Example: index 10
					// of 20 children gives 1 - 0.5, and Lerp then gives 0.5, mid list; index 0
					// gives 1.1, past the top.
					var index = localUserEntryItem.transform.GetSiblingIndex ();
					int activeEntries = localUserEntryItem.transform.parent.childCount;
					this.scrollRect.verticalNormalizedPosition = Mathf.Lerp (-0.1f, 1.1f, 1 - (float)index / activeEntries);
				}
			}
		}

	}
}
