/*
 * Fills a tier panel with the tier's name, colour and car sprite, then shows either a completed
 * mark or a grid of reward bands. Tiers below the current tier count as completed; the current
 * tier and later ones show the grid.
 */
using System.Collections.Generic;
using VelraDor;
using UnityEngine;
using UnityEngine.UI;

namespace VelraDor.UI
{
    public class TierInfoVisualManager : MonoBehaviour
    {
        [SerializeField] private Text tierTitle;
        [SerializeField] private Image[] tierTitleStars;
        [SerializeField] private Image car;
        [SerializeField] private GameObject checkmark;
        [SerializeField] private GameObject completed;
        [SerializeField] private GameObject tierGrid;
        [SerializeField] private List<TierRewardElement> tierRewards;

        public void SetTierInfo(int tier)
        {
            tierTitle.text = LeaderboardsManager.TierDataProvider.GetTierName(tier);
            foreach (var star in tierTitleStars)
            {
                star.color = LeaderboardsManager.TierDataProvider.GetTierColor(tier, false);
            }
            tierTitle.color = LeaderboardsManager.TierDataProvider.GetTierColor(tier, false);

            car.sprite = LeaderboardsManager.TierDataProvider.GetCarSprite(tier);

            if (tier < LeaderboardsManager.TierDataProvider.GetCurrentTier())
            {
                SetTierCompletedInfo();
            }
            else
            {
                SetNextTierInfo(tier);
            }
        }

        private void SetTierCompletedInfo()
        {
            checkmark.SetActive(true);
            completed.SetActive(true);
            tierGrid.SetActive(false);
        }

        /// <summary>
        /// Fills each grid element from the reward at the same index, read through the index
        /// overload of RewardManager.GetReward. The definition at list position tier must therefore
        /// hold at least as many rewards as there are elements, or the lookup throws. With three
        /// elements, rewards 0, 1 and 2 fill them in order.
        /// </summary>
        private void SetNextTierInfo(int tier)
        {
            int minPlace = 0;
            int maxPlace = 0;
            int cashValue = 0;

            for (int i=0; i<tierRewards.Count; i++)
            {
                minPlace = Singleton<RewardManager>.Instance.GetReward(tier, i).GetMinPlaceWithThisReward();
                maxPlace = Singleton<RewardManager>.Instance.GetReward(tier, i).GetMaxPlaceWithThisReward();
                cashValue = Singleton<RewardManager>.Instance.GetReward(tier, i).GetCashValue();
                tierRewards[i].SetInfo(minPlace, maxPlace, cashValue);
            }

            checkmark.SetActive(false);
            completed.SetActive(false);
            tierGrid.SetActive(true);
        }
    }
}
