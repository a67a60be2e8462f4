/*
 * Serializable inventory page settings that bundle callbacks for putting items in or out,
 * cancelling, scoring given item amounts and performing a trade, plus the offered item definition
 * and score values.
 */
using System;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.UI.NewInventory.Shared;

namespace TalviNex.UI.NewInventory.Contents
{
    [Serializable]
    public class TradeDeliveryInventoryPageOptions : InventoryPageOptions
    {
        public System.Action OnPutIn;
        public System.Action OnPutOut;
        public ItemDefinition OfferingItem;
        public int InitialScore;
        public int RequiredScorePerItem;
        public Func<ItemAmount, int> OnEvaluateGivingItemScore;
        public Func<ItemInfo[], TradeResult> OnTradePerformed;
        public System.Action OnCancel;

        /// <summary>
        /// Outcome that OnTradePerformed returns for the ItemInfo array it receives.
        /// </summary>
        public enum TradeResult
        {
            Stashed, Succeed, Failed, NotEnoughSpaceToReceive
        }
    }
}
