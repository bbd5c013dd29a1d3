/*
 * Looks up cash rewards for a leaderboard placing from definitions set in the inspector, one per
 * leaderboard type and tier. Each definition's rewards form bands by their max place, and the
 * lookups rely on that list being ordered by ascending max place. GetReward picks the band that
 * contains a position. GetRewardIfEdgePosition returns a band only at its first place. The index
 * overload reads a reward by its list position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VelraDor
{
    public class RewardManager : Singleton<RewardManager>
    {
        [System.Serializable]
        public class LeaderboardRewardsDefinition
        {
            public LeaderboardType leaderboardType;
            public int tier;
            public List<Reward> rewards;
        }

        [System.Serializable]
        public class Reward
        {
            /// <summary>
            /// This field is only read through its getter; the lookups here compare positions
            /// against the max place alone.
            /// </summary>
            [SerializeField] private int minPlaceWithThisReward;
            [SerializeField] private bool unlocksCar;
            [SerializeField] private int cashValue = 100;
            [SerializeField] private int maxPlaceWithThisReward = 5;

            private string rewardFormat = "&   {0}";
            
            public int GetMinPlaceWithThisReward()
            {
                return minPlaceWithThisReward;
            }

            public int GetMaxPlaceWithThisReward()
            {
                return maxPlaceWithThisReward;
            }

            public string GetRewardName()
            {
                return string.Format(rewardFormat, CommonMethods.GetCashStringWithSpacing(cashValue));
            }

            public int GetCashValue()
            {
                return cashValue;
            }

            public bool DoesUnlockCar()
            {
                return unlocksCar;
            }
        }

        [SerializeField] private List<LeaderboardRewardsDefinition> rewardsDefinitions;

        /// <summary>
        /// Returns the first reward whose max place is at or above the position; with maxes 1, 3,
        /// 10, position 2 gets the second reward. Positions past the last band, such as 15, fall
        /// back to the last reward. A missing definition or an empty list logs an error and returns
        /// null.
        /// </summary>
        public Reward GetReward(int position, LeaderboardType leaderboardType, int tier)
        {
            var rewardsDefinition = rewardsDefinitions.Find(x => x.leaderboardType == leaderboardType && x.tier == tier);
            
            if (rewardsDefinition != null)
            {
                foreach (var reward in rewardsDefinition.rewards)
                {
                    if (position <= reward.GetMaxPlaceWithThisReward())
                    {
                        return reward;
                    }
                }
                if (rewardsDefinition.rewards.Count > 0)
                {
                    return rewardsDefinition.rewards[rewardsDefinition.rewards.Count - 1];
                }
                else
                {
                    Debug.LogError(string.Format("No rewards set for this tier. leaderboardType: {0}, tier: {1}", leaderboardType, tier));
                    return null;
                }
            }
            else
            {
                Debug.LogError(string.Format("rewardsDefinition not found. leaderboardType: {0}, tier: {1}", leaderboardType, tier));
                return null;
            }
        }

        /// <summary>
        /// Indexes rewardsDefinitions by list position and ignores both the leaderboard type and
        /// the tier field, so list order must match tier numbers. Indices out of range throw.
        /// </summary>
        public Reward GetReward(int tier, int rewardIndex)
        {
            return rewardsDefinitions[tier].rewards[rewardIndex];
        }

        /// <summary>
        /// Returns a band's reward only when the position is that band's first place: 1 for the
        /// first band, or the previous max plus one. With maxes 1, 3, 10, position 4 returns the
        /// third reward and position 3 returns null. Positions past the last band also return null.
        /// </summary>
        public Reward GetRewardIfEdgePosition(int position, LeaderboardType leaderboardType, int tier)
        {
            var rewardsDefinition = rewardsDefinitions.Find(x => x.leaderboardType == leaderboardType && x.tier == tier);
            if (rewardsDefinition != null)
            {
                Reward previousReward = null;
                foreach (var reward in rewardsDefinition.rewards)
                {
                    if (position <= reward.GetMaxPlaceWithThisReward())
                    {
                        if ((previousReward == null && position == 1) || (previousReward != null && previousReward.GetMaxPlaceWithThisReward() + 1 == position))
                        {
                            return reward;
                        }
                    }
                    previousReward = reward;
                }
                return null;
            }
            else
            {
                Debug.LogError(string.Format("rewardsDefinition not found. leaderboardType: {0}, tier: {1}", leaderboardType, tier));
                return null;
            }
        }
    }
}
