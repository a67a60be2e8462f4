/*
 * Shows quest reward icons in a fixed set of item slots. Every slot is hidden first, then one slot
 * per sprite is shown from the start. With 3 sprites and 5 slots, slots 0 to 2 show. Sprites
 * beyond the slot count are logged and dropped.
 */
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using UnityEngine;

namespace TalviNex
{
    public class RewardIconSetter : MonoBehaviour
    {
        [SerializeField] private ItemSlotUIView[] _slots;

        public void Setup(Sprite[] sprites)
        {
            if (sprites.Length > _slots.Length)
            {
                Debug.LogError("[마을 게시판] 퀘스트 보상의 종류가 UI 슬롯의 최대치보다 큽니다. 따라서 UI에 모든 보상이 표시되지 않을 수 있습니다. 퀘스트 보상 혹은 UI를 수정해주세요.");
            }

            foreach (var slot in _slots)
            {
                slot.gameObject.SetActive(false);
            }

            for (int i = 0; i < sprites.Length && i < _slots.Length; i++)
            {
                _slots[i].gameObject.SetActive(true);
                _slots[i].SetSprite(sprites[i]);
            }
        }
    }
}
