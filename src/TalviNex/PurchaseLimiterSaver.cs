/*
 * Saves and loads a purchase limiter's level and remaining limit under keys built from another
 * saver's full key plus fixed suffixes. Nothing is saved or loaded while the limiter is not valid.
 */
using UnityEngine;
using System.Collections;
using TalviNex.Save;

namespace TalviNex
{
    public class PurchaseLimiterSaver : AbstractMonoSavable
    {
        [SerializeField]
        private PurchaseLimiter _limiter;

        [SerializeField]
        private Opsive.UltimateInventorySystem.SaveSystem.SaverBase _saverForSaveKey;

        private const string _levelSaveKeyPostfix = "PLimitLevel";
        private const string _limitDataSaveKeyPostfix = "PLimitData";
        /// <summary>
        /// Each key is the other saver's FullKey, an underscore and the suffix, so different savers
        /// give different keys.
        /// </summary>
        private string _levelSaveKey => _saverForSaveKey.FullKey + "_" + _levelSaveKeyPostfix;
        private string _dataSaveKey => _saverForSaveKey.FullKey + "_" + _limitDataSaveKeyPostfix;

        public override IEnumerator Save()
        {
            if (!_limiter.IsValid) yield break;
            SaveFunction.Save(_levelSaveKey, _limiter.LimitLevel);
            SaveFunction.Save(_dataSaveKey, _limiter._currentLimit);
            yield break;
        }

        public override IEnumerator Load()
        {
            if (!_limiter.IsValid) yield break;
            if (SaveFunction.Load<int>(_levelSaveKey, out int limitLevel))
            {
                // Setting the level resets the remaining amount, so the saved remainder is copied
                // only afterwards; the opposite order would lose it.
                _limiter.LimitLevel = limitLevel;
            }
            if(SaveFunction.Load(_dataSaveKey, out PurchaseLimit purchaseLimit))
            {
                _limiter._currentLimit.CopyFrom(purchaseLimit);
            }
            yield break;
        }
    }
}
