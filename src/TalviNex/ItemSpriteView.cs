using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class ItemSpriteView : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the inspector; RequireComponent only guarantees one exists on this object.
        /// </summary>
        [SerializeField] private SpriteRenderer _spriteRenderer;

        [Tooltip("필요한 경우만 넣을 것. 기본적으로 부모에게서 찾음.")]
        [SerializeField] ItemObject _itemObject; // 상점 등 다른 스프라이트 용도로, ItemObject가 아닌 다른 컴포넌트와 연동되어 사용되므로, 서로 다른 컴포넌트에서 아이콘을 가져오려 시도해선 안됨. 일단은 private

        private void Awake()
        {
            if (_itemObject == null)
            {
                // Falls back to the parent ItemObject when none was assigned in the inspector.
                _itemObject = GetComponentInParent<ItemObject>();

                if (_itemObject != null)
                {
                    _itemObject.ValidateItem();
                }
            }
        }

        private void Start()
        {
            // Runs in Start so every Awake, including the ItemObject lookup above, has finished
            // first.
            UpdateIcon();
        }

        public void UpdateIcon()
        {
            // Throws if no ItemObject was assigned or found in a parent.
            _spriteRenderer.sprite = Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemIcon(_itemObject.Item);
        }
    }
}
