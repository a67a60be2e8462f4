/*
 * Switches on the throw hint and the drink hint for the held item, each by its own check.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    public class HoldingItemUI : MonoBehaviour
    {
        [SerializeField]
        private GameObject _drinkableGuide;

        [SerializeField]
        private GameObject _throwableGuide;
        
        /// <summary>
        /// Each check runs once per call, so the hints keep the state they had when the item was
        /// taken.
        /// </summary>
        public void SetItemHoldingUIText(Func<bool> isThrowable, Func<bool> isDrinkable)
        {
            _throwableGuide.SetActive(isThrowable());
            _drinkableGuide.SetActive(isDrinkable());
        }
    }
}
