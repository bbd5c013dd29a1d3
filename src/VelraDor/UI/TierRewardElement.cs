/*
 * Writes one reward band into two labels: min 4 and max 10 show as 4-10 PLACES, and the cash goes
 * through the shared spacing formatter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelraDor.UI
{
    public class TierRewardElement : MonoBehaviour
    {
        [SerializeField] private Text places;
        [SerializeField] private Text reward;

        public void SetInfo(int minPlace, int maxPlace, int cashValue)
        {
            places.text = string.Format("{0}-{1} PLACES", minPlace, maxPlace);
            reward.text = string.Format("+    &    {0}", CommonMethods.GetCashStringWithSpacing(cashValue));
        }
    }
}
