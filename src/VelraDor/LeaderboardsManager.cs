namespace VelraDor
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Start scene's leaderboards: Login makes the REGION_TIER board's controller, which is then
	/// refreshed every few seconds; the statics give the UI the tiers, the player and the rewards.
	/// </summary>
	public class LeaderboardsManager : MonoBehaviour
	{
		[Serializable]
		public class Tier
		{
			public string name;
			public Color color;
			public Color cardColor;
			public Sprite car;
		}

		[SerializeField] private Tier[] tiers;
		[SerializeField] private float refreshSeconds = 5f;

		private const string GAME_ID = "RacingGame";

		public static bool forceVisualRefresh;
		public static readonly Tiers TierDataProvider = new Tiers ();
		public static readonly Users LeaderboardUserManager = new Users ();
		public static readonly Players LeaderboardDataContainerProvider = new Players ();
		public static readonly LeaderboardsPendingRewardsManager LeaderboardPendingRewardsManager = new LeaderboardsPendingRewardsManager ();
		public static readonly Refresher LeaderboardRefresher = new Refresher ();

		private static LeaderboardsManager instance;
		private LeaderboardController controller;
		private float nextRefreshTime;

		/// <summary>
		/// The REGION_TIER board; null before login.
		/// </summary>
		public static LeaderboardController Controller { get { return instance == null ? null : instance.controller; } }

		private void Awake ()
		{
			instance = this;
		}

		/// <summary>
		/// Makes the controller and joins (or reads the stored) board at once.
		/// </summary>
		public void Login ()
		{
			this.controller = new LeaderboardController (GAME_ID, new LeaderboardDefinition { leaderboardType = LeaderboardType.REGION_TIER },
				new LeaderboardServer (), LeaderboardUserManager.GetPlayerID (), null);
			this.Refresh ();
		}

		private void Update ()
		{
			if (this.controller != null && Time.time >= this.nextRefreshTime)
			{
				this.Refresh ();
			}
		}

		private void Refresh ()
		{
			this.nextRefreshTime = Time.time + this.refreshSeconds;
			this.controller.JoinNewLeaderboardIfNeededAndPrepareReward ();
			this.controller.RefreshLeaderboard ();
		}

		public class Tiers
		{
			public int GetMaxTier () { return instance.tiers.Length - 1; }

			public int GetCurrentTier () { return instance.controller.GetCurrentTier (); }

			public int GetCompletedTiers () { return instance.controller.CompletedTiers; }

			public bool DidAdvance () { return instance.controller.DidAdvance; }

			public string GetTierName (int tier) { return instance.tiers [tier].name; }

			/// <summary>
			/// The leaderboard screen's colour of the tier, or the tier card's when onLeaderboard is false.
			/// </summary>
			public Color GetTierColor (int tier, bool onLeaderboard = true)
			{
				return onLeaderboard ? instance.tiers [tier].color : instance.tiers [tier].cardColor;
			}

			public Sprite GetCarSprite (int tier) { return instance.tiers [tier].car; }

			/// <summary>
			/// True when the reward for the player's place on the ending board unlocks a car.
			/// </summary>
			public bool CanAdvance ()
			{
				var pendingReward = instance.controller.GetPendingReward;
				if (pendingReward == null || pendingReward.GetPosition () < 1)
				{
					return false;
				}
				var reward = RewardManager.Instance.GetReward (pendingReward.GetPosition (), pendingReward.GetLeaderboardType (), pendingReward.GetTier ());
				return reward != null && reward.DoesUnlockCar ();
			}
		}

		public class Users
		{
			private const string PLAYER_ID = "LEADERBOARD_PLAYER_ID";
			private const string PLAYER_NAME = "LEADERBOARD_PLAYER_NAME";

			/// <summary>
			/// Made once and kept in PlayerPrefs.
			/// </summary>
			public string GetPlayerID ()
			{
				if (!PlayerPrefs.HasKey (PLAYER_ID))
				{
					PlayerPrefs.SetString (PLAYER_ID, Guid.NewGuid ().ToString ("N"));
					PlayerPrefs.Save ();
				}
				return PlayerPrefs.GetString (PLAYER_ID);
			}

			public string GetPlayerName () { return PlayerPrefs.GetString (PLAYER_NAME, string.Empty); }

			public void ChangeLocalName (string name) { PlayerPrefs.SetString (PLAYER_NAME, name); }
		}

		public class Players
		{
			public bool DoesIDBelongsToPlayer (string id) { return id == LeaderboardUserManager.GetPlayerID (); }
		}

		public class Refresher
		{
			/// <summary>
			/// True while no board is loaded.
			/// </summary>
			public bool IsError () { return Controller == null || !Controller.AreLeaderboardsLoaded (); }
		}
	}

	public class LeaderboardsPendingRewardsManager
	{
		/// <summary>
		/// A new list each call: the controller's unclaimed reward, if any.
		/// </summary>
		public List<PendingReward> GetPendingRewards ()
		{
			var rewards = new List<PendingReward> ();
			if (LeaderboardsManager.Controller != null && LeaderboardsManager.Controller.GetPendingReward != null)
			{
				rewards.Add (LeaderboardsManager.Controller.GetPendingReward);
			}
			return rewards;
		}
	}
}
