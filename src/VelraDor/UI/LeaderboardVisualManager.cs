namespace VelraDor.UI
{
	using UnityEngine;

	using VelraDor;

	/// <summary>
	/// The leaderboards screen: fills its entries when enabled and whenever the board changed.
	/// </summary>
	public class LeaderboardVisualManager : MonoBehaviour
	{
		[SerializeField]
		private LeaderboardEntriesManager entriesManager;

		private void OnEnable ()
		{
			this.Refresh ();
		}

		private void Update ()
		{
			if (LeaderboardsManager.forceVisualRefresh)
			{
				this.Refresh ();
			}
		}

		private void Refresh ()
		{
			LeaderboardsManager.forceVisualRefresh = false;
			var controller = LeaderboardsManager.Controller;
			// Nothing to show before a board is loaded; the controller sets the flag once it is.
			if (controller != null && controller.AreLeaderboardsLoaded ())
			{
				this.entriesManager.Init (controller, LeaderboardType.REGION_TIER);
				this.entriesManager.RefreshLeaderboardData ();
			}
		}
	}
}
