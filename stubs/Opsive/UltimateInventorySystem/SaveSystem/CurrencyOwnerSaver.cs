// Stand-in for Opsive.UltimateInventorySystem.SaveSystem.CurrencyOwnerSaver (Opsive UIS): saves a currency owner's amounts as currency IDs and amounts.
using System;
using System.Collections.Generic;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.SaveSystem
{
    public class CurrencyOwnerSaver : SaverBase
    {
        [Serializable]
        public struct CurrencyOwnerSaveData
        {
            public IDAmountSaveData[] CurrencyAmounts;
        }

        [SerializeField] protected CurrencyOwner m_CurrencyOwner;

        protected override void Awake()
        {
            if (m_CurrencyOwner == null) m_CurrencyOwner = GetComponent<CurrencyOwner>();
            base.Awake();
        }

        public override Serialization SerializeSaveData()
        {
            if (m_CurrencyOwner == null) return null;
            var list = new List<IDAmountSaveData>();
            foreach (var a in m_CurrencyOwner.CurrencyAmount.GetCurrencyAmounts()) list.Add(new IDAmountSaveData(a.Currency.ID, a.Amount));
            return Serialization.Serialize(new CurrencyOwnerSaveData { CurrencyAmounts = list.ToArray() });
        }

        public override void DeserializeAndLoadSaveData(Serialization serializedSaveData)
        {
            if (m_CurrencyOwner == null) return;
            var data = serializedSaveData?.DeserializeFields() as CurrencyOwnerSaveData?;
            if (data?.CurrencyAmounts == null) return;
            m_CurrencyOwner.CurrencyAmount.RemoveAll();
            foreach (var a in data.Value.CurrencyAmounts) {
                var currency = InventorySystemManager.GetCurrency(a.ID);
                if (currency != null) m_CurrencyOwner.AddCurrency(currency, a.Amount);
            }
        }
    }
}
