/*
 * Sets sortingOrder on the nearest SortingGroup, searching the instigator first and then its
 * parents. If the instigator is null or no SortingGroup is found, it logs a warning and stops.
 */
using GameplayIngredients.Actions;
using UnityEngine;
using UnityEngine.Rendering;

namespace TalviNex
{
    public class SetSortingOrderAction : ActionBase
    {
        [SerializeField]
        private int _sortingOrder;
        
        public override void Execute(GameObject instigator = null)
        {
            if (instigator == null)
            {
                Debug.LogWarning($"[{nameof(SetSortingOrderAction)}] instigator가 null 입니다.");
                return;
            }
            // GetComponentInParent checks the instigator itself before it walks up the hierarchy.
            var sortingGroup = instigator.GetComponentInParent<SortingGroup>();
            if (sortingGroup == null)
            {
                Debug.LogWarning($"[{nameof(SetSortingOrderAction)}] instigator({instigator})에 {nameof(SortingGroup)}이 없습니다.");
                return;
            }

            sortingGroup.sortingOrder = _sortingOrder;
        }
    }
}
