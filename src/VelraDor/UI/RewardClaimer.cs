/*
 * Shows a popup for each pending leaderboard reward and claims the rewards one at a time. Update
 * polls every frame. While no reward is in progress, it fetches the pending list; if the list is
 * non-empty and the refresher reports no error, it blocks start-screen keys, shows the popup and
 * prepares the first entry. A reward with no matching definition is claimed at once; otherwise the
 * player's button click claims it. The claim callback credits cash and moves to the next entry. On
 * failure it closes the popup, so a later frame fetches the list again.
 */
using System.Collections.Generic;
using System.Linq;
using VelraDor;
using UnityEngine;
using UnityEngine.UI;

namespace VelraDor.UI
{
    public class RewardClaimer : MonoBehaviour
    {
        [SerializeField] private GameObject holder;
        [SerializeField] private Text placeText;
        [SerializeField] private Text rewardText;
        [SerializeField] private Text tierAdvanceText;
        [SerializeField] private Image carImage;
        [SerializeField] private StartScreenKeysManager startScreenKeysManager;

        [Header("Resizing vars")]
        [SerializeField] private RectTransform popUpRect;
        [SerializeField] private RectTransform youWonRect;
        [SerializeField] private RectTransform placementRect;

        private LeaderboardsPendingRewardsManager pendingRewardsManager;
        private List<PendingReward> pendingRewards;
        private PendingReward pendingReward;

        private RewardManager.Reward reward;

        private float popUpHeightAdvance = 1000f;
        private float popUpHeightDefault = 600f;
        private float youWonPosYAdvance = -2f;
        private float youWonPosYDefault = -104;
        private float placementPosYAdvance = -253f;
        private float placementPosYDefault = -279;

        /// <summary>
        /// The whole object is removed when custom leaderboards are off, so none of the polling
        /// below runs.
        /// </summary>
        private void Awake()
        {
            if (!GTMParameters.CustomLeaderboardsEnabled)
            {
                Destroy(this.gameObject);
            }
        }

        void Update()
        {
            ShowPopupIfNeeded();
        }

        public void ShowPopupIfNeeded()
        {
            // A non-null pendingReward marks a popup in progress and keeps the list from being
            // refetched while a claim is pending.
            if (pendingReward == null)
            {
                pendingRewardsManager = LeaderboardsManager.LeaderboardPendingRewardsManager;
                pendingRewards = pendingRewardsManager.GetPendingRewards();

                    if (pendingRewards != null && pendingRewards.Count > 0 && !LeaderboardsManager.LeaderboardRefresher.IsError())
                {
                    Debug.Log("ShowPopup");
                    ShowPopup();
                }
            }
        }

        private void ShowPopup()
        {
            startScreenKeysManager.Block();
            holder.SetActive(true);
            SetReward();
        }

        private void HidePopup()
        {
            Debug.Log("HidePopup");

            startScreenKeysManager.Unblock();
            holder.SetActive(false);
        }

        /// <summary>
        /// Takes the list head, because MoveNext removes the handled entry before it calls back in
        /// here.
        /// </summary>
        private void SetReward()
        {
            pendingReward = pendingRewards.First();
            // A null reward, from a missing definition or an empty rewards list, skips the display
            // and is claimed straight away.
            reward = Singleton<RewardManager>.Instance.GetReward(pendingReward.GetPosition(), pendingReward.GetLeaderboardType(), pendingReward.GetTier());

            SetTierAdvanceInfo();

            Debug.Log(string.Format("SetReward (ID:{0})", pendingReward.GetLeaderboardID()));
            if (reward == null)
            {
                ClaimPendingReward();
            }
            else
            {
                ShowNextPendingReward();
            }
        }

        /// <summary>
        /// Each branch sets the popup height and both text positions, so layout from an earlier
        /// reward never carries over. Advancing grows the popup from 600 to 1000. At the last tier
        /// the popup is trimmed to 850 and the you-won text moves from -2 to 54, because the tier
        /// name line is blank.
        /// </summary>
        private void SetTierAdvanceInfo()
        {
            bool isTierAdvance = LeaderboardsManager.TierDataProvider.DidAdvance();
            carImage.gameObject.SetActive(isTierAdvance);

            if (isTierAdvance)
            {
                popUpRect.sizeDelta = new Vector2(popUpRect.sizeDelta.x, popUpHeightAdvance);
                youWonRect.anchoredPosition = new Vector2(youWonRect.anchoredPosition.x, youWonPosYAdvance);
                placementRect.anchoredPosition = new Vector2(placementRect.anchoredPosition.x, placementPosYAdvance);

                // The car image is chosen by the count of completed tiers.
                carImage.sprite = LeaderboardsManager.TierDataProvider.GetCarSprite(LeaderboardsManager.TierDataProvider.GetCompletedTiers());

                if (LeaderboardsManager.TierDataProvider.GetCompletedTiers() == LeaderboardsManager.TierDataProvider.GetMaxTier())
                {

                    popUpRect.sizeDelta = new Vector2(popUpRect.sizeDelta.x, popUpHeightAdvance - 150f);
                    youWonRect.anchoredPosition = new Vector2(youWonRect.anchoredPosition.x, youWonPosYAdvance + 56f);

                    tierAdvanceText.text = string.Empty;
                }
                else
                {
                    tierAdvanceText.text = string.Format("You have advanced to\n<color=black><b><size=120>{0}</size></b></color>", LeaderboardsManager.TierDataProvider.GetTierName(LeaderboardsManager.TierDataProvider.GetCurrentTier()).ToUpper());
                }
            }
            else
            {
                popUpRect.sizeDelta = new Vector2(popUpRect.sizeDelta.x, popUpHeightDefault);
                youWonRect.anchoredPosition = new Vector2(youWonRect.anchoredPosition.x, youWonPosYDefault);
                placementRect.anchoredPosition = new Vector2(placementRect.anchoredPosition.x, placementPosYDefault);

                tierAdvanceText.text = string.Empty;
            }
        }

        private void ShowNextPendingReward()
        {
            string placeString = "You had <b><size=120>{0}</size></b> place in\n {1}!";

            placeText.text = string.Format(placeString, pendingReward.GetPosition().Ordinal(), LeaderboardsManager.TierDataProvider.GetTierName(pendingReward.GetTier()));
            rewardText.text = reward.GetRewardName();
        }

        private void ClaimPendingReward()
        {
            Debug.Log("ClaimPendingReward");
            pendingReward.Claim(RewardClaimCallback);
        }

        /// <summary>
        /// Removes the handled entry from the list fetched in ShowPopupIfNeeded and shows the next
        /// one. When none remain, it clears pendingReward and hides the popup.
        /// </summary>
        private void MoveNext()
        {
            pendingRewards.Remove(pendingReward);

            if (pendingRewards.Count > 0)
            {
                SetReward();
            }
            else
            {
                Debug.Log("No Rewards Left");
                pendingReward = null;
                HidePopup();
            }
        }

        /// <summary>
        /// On success, cash is credited only for a known reward, since an auto-claimed null reward
        /// has nothing to add. On failure the remaining list is dropped, and clearing pendingReward
        /// lets Update refetch the list and reopen the popup on a later frame.
        /// </summary>
        private void RewardClaimCallback(bool success)
        {
            if (success)
            {
                Debug.Log("RewardClaimCallback-Success");
                if (reward != null)
                {
                    Singleton<PrefsDataFacade>.Instance.AddTotalCash(reward.GetCashValue());
                }
                ScoreCounter.OnCashOrScoreChanged();

                MoveNext();
            }
            else
            {
                Debug.Log("RewardClaimCallback-Fail");
                pendingReward = null;
                HidePopup();
            }
        }

        public void OnClaimedRewardButtonClick()
        {
            ClaimPendingReward();
        }
    }
}
