/*
 * Links this helper to the ItemObject on the same object or a parent at Awake, validating that
 * object's item, and logs an error if none is found. RemovePickupItemObject clears the item from
 * that ItemObject and then destroys the ItemObject's game object.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    /// <summary>
    /// 아이템을 줍는 코드. 바닥에 저거 있잖아. 덜컥! 하면서 생기는 상자. 그거 하나 집어서 줍는 부분
    /// </summary>
    public class ItemPickupHelper : MonoBehaviour
    {
        /// <summary>
        /// Not serialized, so in the code shown it is still null at Awake and the parent search
        /// always runs.
        /// </summary>
        private ItemObject _itemObject;
        [SerializeField] private ItemCollectionID _itemCollection;
        [SerializeField] private LocalizedString _notEnoughSlotMessage;

        protected void Awake()
        {
            if (_itemObject == null)
            {
                _itemObject = GetComponentInParent<ItemObject>();

                if (_itemObject != null)
                {
                    _itemObject.ValidateItem();
                    // Returning here skips the error log below.
                    return;
                }

                Debug.LogError("[드랍 아이템] 부모 오브젝트에 ItemObject 컴포넌트가 존재하지 않습니다!");
            }
        }

        public void PickupItem(GameObject interactor, string label)
        {
        }

        private void RemovePickupItemObject()
        {
            // The item is cleared before the object is destroyed, so it is detached from the
            // ItemObject first.
            _itemObject.SetItem(null);
            Destroy(_itemObject.gameObject);
        }
    }
}
