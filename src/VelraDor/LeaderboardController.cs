/*
 * Keeps one leaderboard in step with a server through LeaderboardAPI and turns the replies into
 * data for the UI. The reported score, board ID, an unsent score and tier progress live in
 * PlayerPrefs, so they outlast the session, while the last server reply lives in leaderboardInfo.
 * ReportScore, RefreshLeaderboard and JoinNewLeaderboard each send one request guarded by its own
 * busy flag. Every reply goes through OnLeaderboardRefreshFinished, which stores it, reorders the
 * entries and notifies listeners. When a round's time runs out,
 * JoinNewLeaderboardIfNeededAndPrepareReward builds the pending reward from the old board before
 * joining the next one.
 */
namespace VelraDor
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// Fields hold only in-memory state; anything that must survive a restart goes through the
	/// PlayerPrefs properties at the end of the class.
	/// </summary>
	public class LeaderboardController: LeaderboardDataContainer
	{
		private LeaderboardDefinition leaderboardDefinition;
		private LeaderboardAPI leaderboardAPI;
		private string gameId;
		private string playerID;
		/// <summary>
		/// Each flag is set when its request is sent and cleared in its callback; while it is set
		/// the matching call does nothing, so requests are dropped, not queued.
		/// </summary>
		private bool isRefreshingLeaderboard;
		private bool isJoiningNewLeaderboard;
		private bool isReportingScore;
		private bool didAdvance = false;
		private string tierCheckedLeaderboardID;

		private LeaderboardInfo leaderboardInfo;
		private PendingReward pendingReward;

		/// <summary>
		/// Time.time of the last report or refresh; ReportScore uses it to space out forced
		/// refreshes.
		/// </summary>
		private float lastTimeReportedScore = 0;

		/// <summary>
		/// Starts as a no-op so it can be invoked without a null check; removing registered actions
		/// leaves this no-op in place.
		/// </summary>
		private Action OnDataChanged = () => { };

		/// <summary>
		/// Invoked when a loaded board lacks the player's entry or the server reports the board as
		/// not found; may be null.
		/// </summary>
		private Action OnNoUserFound;

		/// <summary>
		/// These three keys are fixed, while the tier keys below get the leaderboard type name
		/// appended, e.g. CURRENT_TIER plus REGION_TIER.
		/// </summary>
		private const string LEADERBOARD_VALUE = "CRIMSON_LEADERBOARD_VALUE";
		private const string LEADERBOARD_ID = "CRIMSON_LEADERBOARD_ID";
		private const string NOT_SAVED_LEADERBOARD_VALUE = "CRIMSON_NOT_SAVED_LEADERBOARD_VALUE";

		private const string CURRENT_TIER = "CRIMSON_LEADERBOARD_CURRENT_TIER_";
		private const string COMPLETED_TIERS = "CRIMSON_LEADERBOARD_COMPLETED_TIERS_";

		public LeaderboardController (string gameId, LeaderboardDefinition leaderboardDefinition, LeaderboardAPI leaderboardAPI, string userID, Action OnNoUserFound)
		{
			this.leaderboardDefinition = leaderboardDefinition;
			this.leaderboardAPI = leaderboardAPI;
			this.gameId = gameId;
			this.playerID = userID;
			this.OnNoUserFound = OnNoUserFound;
		}

		public bool DidAdvance { get { return this.didAdvance; } }

		/// <summary>
		/// Sends only scores above the one the server last accepted, which defaults to -1, so a
		/// first score of 0 is sent. Example: stored 120, score 150 is sent; on success 150 is
		/// stored and the unsent value set to 0, and on failure 150 is kept as unsent for
		/// SetScoreToPlayerEntryIfBetter to show. Calls made while a report is in flight are
		/// ignored.
		/// </summary>
		public void ReportScore (int score)
		{
			if (!this.isReportingScore)
			{
				if (score > this.LeaderboardReportedScore)
				{
					this.lastTimeReportedScore = Time.time;

					Debug.Log (string.Format ("ReportScore (Type:{0}, ID:{1} Score:{2})", this.leaderboardDefinition.leaderboardType, this.CurrentLeaderboardID, score));
					// Save on the server
					this.isReportingScore = true;
					this.leaderboardAPI.ReportScore (this.CurrentLeaderboardID, this.playerID, score,
					(LeaderboardResponse<LeaderboardInfo> res) =>
					{
						if (res.isSuccess)
						{
							this.LeaderboardReportedScore = score;
							this.NotSavedValueInLeaderboard = 0;
						}
						else
						{
							this.NotSavedValueInLeaderboard = score;
						}
						// The report reply is handled like a read, so the shown board and
						// positions update with the new score.
						this.OnLeaderboardRefreshFinished (res);
						this.isReportingScore = false;
					});
				}
				else if (Time.time > this.lastTimeReportedScore + GTMParameters.CustomLeaderboardsForceRefreshTime)
				{
					// The score is not higher, so at most one forced refresh runs per
					// CustomLeaderboardsForceRefreshTime seconds since the last report or refresh.
					Debug.Log (string.Format ("RefreshLeaderboard Forced (Type:{0}, ID:{1})", this.leaderboardDefinition.leaderboardType, this.CurrentLeaderboardID));
					this.RefreshLeaderboard ();
				}
			}
		}

		/// <summary>
		/// Reads the stored board, or joins a new one when no ID is stored or forceJoinNew is set;
		/// joining acts only for REGION_TIER, so other types with no stored ID just reset the
		/// timer.
		/// </summary>
		public void RefreshLeaderboard(bool forceJoinNew = false)
		{
			if (!this.isRefreshingLeaderboard)
			{
				// Restarts the forced-refresh interval of ReportScore even when this call joins
				// instead of reading.
				this.lastTimeReportedScore = Time.time;
				if (this.CurrentLeaderboardID.Length == 0 || forceJoinNew)
				{
					this.JoinNewLeaderboard (true);
				}
				else
				{
					Debug.Log (string.Format ("RefreshLeaderboard (Type:{0}, ID:{1})", this.leaderboardDefinition.leaderboardType, this.CurrentLeaderboardID));
					this.isRefreshingLeaderboard = true;
					this.leaderboardAPI.ReadLeaderboard(this.playerID, this.CurrentLeaderboardID, (LeaderboardResponse<LeaderboardInfo> res) =>
					{
						this.OnLeaderboardRefreshFinished (res);
						this.isRefreshingLeaderboard = false;
					});
				}
			}
		}

		public LeaderboardType GetLeaderboardType()
		{
			return this.leaderboardDefinition.leaderboardType;
		}

		/// <summary>
		/// Hides a reward once it is claimed or while its claim is in progress, so the UI does not
		/// offer it twice.
		/// </summary>
		public PendingReward GetPendingReward
		{
			get { return this.pendingReward != null && !this.pendingReward.IsClaimed() && !this.pendingReward.IsClaiming() ? this.pendingReward : null; }
		}
		public void JoinNewLeaderboardIfNeededAndPrepareReward()
		{
			// Acts only once a round has ended (negative time left) and no join is already
			// running.
			if (this.leaderboardInfo != null && this.leaderboardInfo.GetTimeLeft() < 0 && !this.isJoiningNewLeaderboard)
			{
				Debug.Log (string.Format ("Join New Leaderboard And Prepare Reward (Type:{0}, IsClaimed:{1})", this.leaderboardDefinition.leaderboardType, this.leaderboardInfo.isClaimed));
				if (!this.leaderboardInfo.isClaimed)
				{
					// A reward is built for an unclaimed ended board when none exists yet, or when
					// the existing one is claimed and belongs to another board. Position and
					// CurrentTier are read here, before JoinNewLeaderboard replaces
					// leaderboardInfo and CheckTierAdvance may raise the tier.
					if (this.pendingReward == null || (this.pendingReward.IsClaimed() && this.pendingReward.GetLeaderboardID() != this.leaderboardInfo.leaderboardID))
					{
						this.pendingReward = new PendingReward(this.playerID, this.leaderboardInfo.leaderboardID,
							this.GetPositionInLeaderboard(), this.GetLeaderboardType (), leaderboardAPI, this.CurrentTier);
					}
				}
				// Joins even when the reward was already claimed; isFirst false lets the join
				// check tier advance.
				this.JoinNewLeaderboard (false);
			}
		}

		#region interface
		/// <summary>
		/// Returns true if the leaderboards data has been loaded.
		/// </summary>
		public bool AreLeaderboardsLoaded()
		{
			return this.leaderboardInfo != null && this.leaderboardInfo.entries != null;
		}

		/// <summary>
		/// Returns all leaderboards entries. If there is not network, this method will return null.
		/// </summary>
		public List<LeaderboardEntry> GetLeaderboardEntries()
		{
			return this.leaderboardInfo == null ? null : this.leaderboardInfo.entries;
		}

		/// <summary>
		/// Returns the time left for the leaderboard. If there is not network, this method will return 0.
		/// </summary>
		public long GetLeaderboardTimeLeft()
		{
			return this.leaderboardInfo == null ? 0 : this.leaderboardInfo.GetTimeLeft();
		}

		public void RegisterToDataChange(System.Action action)
		{
			this.OnDataChanged += action;
		}

		public void UnregisterFromDataChange(System.Action action)
		{
			this.OnDataChanged -= action;
		}

		/// <summary>
		/// Returns the user leadeboard entry.
		/// </summary>
		public LeaderboardEntry GetPlayerLeaderboardEntry()
		{
			return this.leaderboardInfo == null || this.leaderboardInfo.entries == null ? null :
				this.leaderboardInfo.entries.Find (x => x.userID == this.playerID);
		}

		/// <summary>
		/// Returns the opponent leadeboard entry. This mechanism is used to show the player who he has to beat in the next position.
		/// </summary>
		public LeaderboardEntry GetOpponentLeaderboardEntry()
		{
			var playerEntry = this.GetPlayerLeaderboardEntry ();
			if (playerEntry != null)
			{
				// Positions are the 1-based ranks set by SetPositionsToEntries, so the opponent is
				// one rank higher, and the leader is shown the runner-up instead.
				if (playerEntry.position > 1)
				{
					return this.leaderboardInfo.entries.Find (x => x.position == playerEntry.position-1);
				}
				else if (playerEntry.position == 1)
				{
					if (this.leaderboardInfo.entries.Count > 1)
					{
						return this.leaderboardInfo.entries.Find (x => x.position == 2);
					}
					else
					{
						// No opponent
						return null;
					}
				}
				else
				{
					// Player has not score yet in this leaderboard
					return null;
				}
			}
			else
			{
				// Player not in database
				return null;
			}
		}

		public int GetCurrentTier ()
		{
			return this.CurrentTier;
		}

		/// <summary>
		/// Records the current tier as completed, sets tier clamped to [0, max tier] and clears the
		/// stored ID, then joins as a first join, so no advance check runs. Example: max 4 and tier
		/// 7 give 4.
		/// </summary>
		public void DebugSetCurrentTier (int tier)
		{
			this.CompletedTiers = this.CurrentTier;
			this.CurrentTier = tier;
			this.CurrentTier = Mathf.Clamp (this.CurrentTier, 0, LeaderboardsManager.TierDataProvider.GetMaxTier ());
			this.CurrentLeaderboardID = string.Empty;
			this.JoinNewLeaderboard (true);
		}
		#endregion

		#region implementation
		/// <summary>
		/// Requests a board of the next tier number for REGION_TIER types only; for any other type
		/// this is a no-op.
		/// </summary>
		private void JoinNewLeaderboard (bool isFirst)
		{
			if (!this.isJoiningNewLeaderboard && this.GetLeaderboardType() == LeaderboardType.REGION_TIER)
			{
				this.isJoiningNewLeaderboard = true;

				// Tier advance is checked only when a round ends, not on the first join, and once
				// per ended board, so a join that fails and is retried does not advance again.
				if (!isFirst && this.tierCheckedLeaderboardID != this.leaderboardInfo.leaderboardID)
				{
					this.tierCheckedLeaderboardID = this.leaderboardInfo.leaderboardID;
					this.CheckTierAdvance ();
				}

				// CurrentTier stays within [0, max], so this is CurrentTier + 1: tier 0 joins the
				// type name plus 1, e.g. REGION_TIER1.
				int tierToJoin = Mathf.Clamp(this.CurrentTier + 1, 0, LeaderboardsManager.TierDataProvider.GetMaxTier()+1);
				string leaderboardType = this.GetLeaderboardType().ToString() + tierToJoin;

				Debug.Log (string.Format ("Join New Leaderboard (Type:{0},Tier:{1})", this.leaderboardDefinition.leaderboardType, tierToJoin));

				this.leaderboardAPI.JoinLeaderboard (this.gameId, this.playerID, leaderboardType, (LeaderboardResponse<LeaderboardInfo> res) =>
				{
					// A joined board starts from zero, so the reported score is reset to 0 and the
					// unsent score cleared; after this a score must exceed 0 to be reported. On
					// failure both stay as they were.
					if (res.isSuccess)
					{
						Debug.Log (string.Format ("Join New Leaderboard - Success (Type:{0},ID:{1},Tier:{2})", leaderboardType, res.value.leaderboardID, this.CurrentTier));
						this.LeaderboardReportedScore = 0;
						this.NotSavedValueInLeaderboard = 0;
					}

					// The flag is cleared before the reply is handled, so a listener reacting to
					// the data change can start another join.
					this.isJoiningNewLeaderboard = false;
					this.OnLeaderboardRefreshFinished (res);
				});
			}
		}

		/// <summary>
		/// Uses TierDataProvider.CanAdvance to decide whether the ended round promotes the player.
		/// On promotion the old tier is stored as completed and the tier is raised by one, clamped
		/// to the max tier; at the max tier it stays there while didAdvance is still set true.
		/// </summary>
		private void CheckTierAdvance()
		{
			if (this.leaderboardInfo != null && LeaderboardsManager.TierDataProvider.CanAdvance ())
			{
				Debug.Log("Advancing to a higher tier in the leaderboard.");
				this.CompletedTiers = this.CurrentTier;
				this.CurrentTier++;
				this.CurrentTier = Mathf.Clamp (this.CurrentTier, 0, LeaderboardsManager.TierDataProvider.GetMaxTier ());
				this.didAdvance = true;
			}
			else
			{
				Debug.Log ("Player does not meet tier advancing requirements.");
				this.didAdvance = false;
			}
		}

		/// <summary>
		/// On success the reply replaces leaderboardInfo and its ID is stored; failures other than
		/// LEADERBOARD_NOT_FOUND keep the old data but still notify listeners.
		/// </summary>
		private void OnLeaderboardRefreshFinished(LeaderboardResponse<LeaderboardInfo> res)
		{
			if (res.isSuccess)
			{
				this.leaderboardInfo = res.value;
				this.CurrentLeaderboardID = res.value.leaderboardID;

				this.SetNameAndScoreFromEntriesIfEmpty ();

				if (this.AreLeaderboardsLoaded ())
				{
					var hasToCreateNewUser = this.GetPlayerEntry () == null;

					if (hasToCreateNewUser && OnNoUserFound != null)
					{
						OnNoUserFound.Invoke ();
					}

					// Applied before positions are computed, so an unsent higher score counts in
					// the ranking; the default of -1 changes nothing.
					this.SetScoreToPlayerEntryIfBetter (this.NotSavedValueInLeaderboard);
					this.leaderboardInfo.entries = SetPositionsToEntries (this.leaderboardInfo.entries);
				}
			}
			else if (res.responseStatus == ResponseStatus.LEADERBOARD_NOT_FOUND)
			{
				// Clearing the ID makes the next RefreshLeaderboard join a new board; listeners
				// are not notified on this path.
				this.CurrentLeaderboardID = string.Empty;
				if (OnNoUserFound!= null)
				{
					OnNoUserFound.Invoke ();
				}
				return;
			}

			// Listeners can get two notifications on success, since SetScoreToPlayerEntryIfBetter
			// may fire one too.
			LeaderboardsManager.forceVisualRefresh = true;
			this.OnDataChanged ();
		}

		/// <summary>
		/// Assumes entries is loaded; its callers check AreLeaderboardsLoaded first.
		/// </summary>
		LeaderboardEntry GetPlayerEntry ()
		{
			return this.leaderboardInfo.entries.Find(x => x.userID == this.playerID );
		}

		/// <summary>
		/// Gives a 1-based rank after sorting by score. If the player has no entry, Find yields
		/// null, IndexOf gives -1 and the result is 0. Example: scores 500, 400 and the player's
		/// 300 give 3.
		/// </summary>
		int GetPositionInLeaderboard()
		{
			var orderedEntriesList = GetLeaderboardEntries ().OrderByDescending (x => x.score).ToList ();
			var playerEntry = orderedEntriesList.Find (x => x.userID == this.playerID);
			return orderedEntriesList.IndexOf (playerEntry) + 1;
		}

		private void SetNameAndScoreFromEntriesIfEmpty()
		{
			var userManager = LeaderboardsManager.LeaderboardUserManager;

			// Runs only while the local name is empty: it takes the player's name from the server
			// and raises the stored reported score to the server score, so lower scores are not
			// resent. Example: stored -1 and server 300 give 300.
			if (userManager.GetPlayerName().Length == 0 && this.AreLeaderboardsLoaded ())
			{
				var playerEntry = this.GetLeaderboardEntries ().Find (x => x.userID == this.playerID);
				if (playerEntry != null)
				{
					userManager.ChangeLocalName (playerEntry.name);

					var score = playerEntry.score;
					this.LeaderboardReportedScore = Mathf.Max (this.LeaderboardReportedScore, score);
				}
			}
		}

		/// <summary>
		/// This method is used when you are playing a score but you don't want to report it each frame, 
		/// so in this method we check local scores we have saved to restore this cases.
		/// </summary>
		private void SetScoreToPlayerEntryIfBetter(int score)
		{
			if (this.AreLeaderboardsLoaded ())
			{
				var playerEntry = GetPlayerEntry ();
				if (playerEntry != null)
				{
					if (score > playerEntry.score)
					{
						playerEntry.SetScore (score);
						this.OnDataChanged ();
					}
				}
			}
		}

		/// <summary>
		/// Due backend inconsistences, this method gives positions order in the list following score.
		/// </summary>
		List<LeaderboardEntry> SetPositionsToEntries(List<LeaderboardEntry> entries)
		{
			// OrderByDescending is stable, so tied scores keep server order until PrioritizePlayer
			// moves the player. Example: 500, 300 (other), 300 (player), 100 get positions 1, 2
			// for the player, 3 for the other and 4.
			entries = entries.OrderByDescending (x => x.score).ToList();
			entries = PrioritizePlayer (entries);
			for (int i = 0; i < entries.Count; i++)
			{
				entries [i].SetPosition (i + 1);
			}
			return entries;
		}

		/// <summary>
		/// Due backend inconsistences, this method gives positions order in the list to player.
		/// </summary>
		List<LeaderboardEntry> PrioritizePlayer(List<LeaderboardEntry> leaderboardEntries)
		{
			// Moves the player ahead of others with the same score by reinserting the entry at the
			// first index holding that score; this relies on the descending sort done just before.
			int playerIndex = leaderboardEntries.FindIndex (x => x.userID == this.playerID);
			if (playerIndex >= 0 )
			{
				var playerEntry = leaderboardEntries [playerIndex];
				int firstOccurrenceIndex = leaderboardEntries.FindIndex (x => x.score == playerEntry.score);
				if (playerIndex != firstOccurrenceIndex )
				{
					leaderboardEntries.RemoveAt (playerIndex);
					leaderboardEntries.Insert (firstOccurrenceIndex, playerEntry);
				}
			}
			return leaderboardEntries;
		}

		/// <summary>
		/// Last score the server accepted; the key has no type suffix, so every controller shares
		/// it. It is -1 when never stored.
		/// </summary>
		private int LeaderboardReportedScore
		{
			get { return PlayerPrefs.GetInt (LEADERBOARD_VALUE, -1); }
			set { PlayerPrefs.SetInt (LEADERBOARD_VALUE, value); }
		}

		/// <summary>
		/// An empty string means there is no board yet and makes RefreshLeaderboard join one.
		/// </summary>
		private string CurrentLeaderboardID
		{
			get { return PlayerPrefs.GetString (LEADERBOARD_ID, string.Empty); }
			set { PlayerPrefs.SetString (LEADERBOARD_ID, value); }
		}

		/// <summary>
		/// Score whose report failed, shown locally until a report succeeds or a join clears it; -1
		/// when never stored.
		/// </summary>
		public int NotSavedValueInLeaderboard
		{
			get { return PlayerPrefs.GetInt (NOT_SAVED_LEADERBOARD_VALUE, -1); }
			set { PlayerPrefs.SetInt (NOT_SAVED_LEADERBOARD_VALUE, value); }
		}

		/// <summary>
		/// Tier index stored per leaderboard type, 0 when unset; the code that raises it clamps it
		/// to the max tier.
		/// </summary>
		public int CurrentTier
		{
			get { return PlayerPrefs.GetInt (CURRENT_TIER + this.GetLeaderboardType().ToString(), 0); }
			set
			{ 
				PlayerPrefs.SetInt (CURRENT_TIER + this.GetLeaderboardType().ToString(), value);
			}
		}

		/// <summary>
		/// Last tier recorded as completed for this type; -1 means none.
		/// </summary>
		public int CompletedTiers
		{
			get { return PlayerPrefs.GetInt (COMPLETED_TIERS + this.GetLeaderboardType().ToString(), -1); }
			set { PlayerPrefs.SetInt (COMPLETED_TIERS + this.GetLeaderboardType().ToString(), value); }
		}

		#endregion
	}
}
