using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    /// <summary>
    /// The legacy delivery viewer's list of the rewards a delivery pays, one formatted line each.
    /// </summary>
    public class DeliveryRewardView : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _listText;
        [SerializeField] private LocalizedString _rewardTemplate;
        [SerializeField] private string _separator = "\n";

        public void SetUp(DeliveryClient client, DeliveryData data)
            => _listText.text = DeliveryData.RewardListToString(data.RewardList, _separator, _rewardTemplate);
    }
}
