/*
 * Supplies a delivery's reward list to Unity Localization smart strings as one value, built by
 * DeliveryData from the list, the separator and the template.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace TalviNex
{
    [Serializable]
    [DisplayName("DeliveryRewardDataList")]
    public class DeliveryRewardDataList : IVariable
    {
        [SerializeField] [Multiline] private string _separator = ", ";
        [SerializeField] private LocalizedString _dataTemplate;

        [SerializeField] private DeliveryData _data;

        /// <summary>
        /// The selector is ignored, so the output depends only on the serialized fields.
        /// </summary>
        object IVariable.GetSourceValue(ISelectorInfo selector)
        {
            return DeliveryData.RewardListToString(_data.RewardList, _separator, _dataTemplate);
        }
    }
}
