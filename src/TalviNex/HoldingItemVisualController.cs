/*
 * Shows and removes what appears while an item is held: an icon bubble placed on this object, and
 * a separate hint UI. Enabling creates a new icon and hint UI on each call and keeps a reference
 * to each. Disabling destroys whatever is referenced and clears the references, so calling it
 * again, or before any enable, does nothing.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    public class HoldingItemVisualController : MonoBehaviour
    {
        [Header("아이템 들기 UI")]
        [SerializeField]
        private GameObject _holdingItemUIPrefab;

        private HoldingItemUI _spawnedHoldingItemUI;
        
        [Header("아이템 아이콘")]
        [SerializeField]
        private GameObject _iconPrefab;

        [SerializeField]
        private Vector3 _iconDisplayOffset;

        private SpriteBubbleController _spawnedSpriteBubbleController;

        [SerializeField]
        private Animator _baseAnimator;
        
        public void EnableHoldingItemUI(Sprite itemIcon, Func<bool> isThrowable, Func<bool> isDrinkable)
        {
            void SpawnHoldingItemSprite()
            {
                // The icon is parented to this object so it moves with it, and the offset is
                // applied in local space.
                GameObject spawnedIcon = Instantiate(_iconPrefab, transform);
                spawnedIcon.transform.localPosition = _iconDisplayOffset;

                _spawnedSpriteBubbleController = spawnedIcon.GetComponent<SpriteBubbleController>();
                // The base animator is passed so the bubble can copy its look direction.
                _spawnedSpriteBubbleController.Enable(itemIcon, _baseAnimator);
            }
            
            void SpawnHoldingUI()
            {
                // The hint UI has no parent, so it does not move with this object.
                GameObject spawnedHoldingUI = Instantiate(_holdingItemUIPrefab);
                _spawnedHoldingItemUI = spawnedHoldingUI.GetComponent<HoldingItemUI>();

                _spawnedHoldingItemUI.SetItemHoldingUIText(isThrowable, isDrinkable);
            }

            SpawnHoldingItemSprite();
            SpawnHoldingUI();
        }

        public void DisableHoldingItemUI()
        {
            void DisableHoldingIcon()
            {
                if (_spawnedSpriteBubbleController)
                {
                    Destroy(_spawnedSpriteBubbleController.gameObject);
                    // Clearing the reference makes a later disable skip this step.
                    _spawnedSpriteBubbleController = null;
                }
            }

            void DisableHoldingUI()
            {
                if (_spawnedHoldingItemUI)
                {
                    Destroy(_spawnedHoldingItemUI.gameObject);
                    _spawnedHoldingItemUI = null;
                }
            }

            DisableHoldingIcon();
            DisableHoldingUI();
        }
    }
}
