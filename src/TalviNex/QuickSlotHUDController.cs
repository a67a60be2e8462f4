/*
 * Shows the player's current quick-slot item and reacts when the slot is cycled. Start finds the
 * QuickSlotController under the Player-tagged object and calls Show. Show subscribes to the
 * controller's data-update and index-change events and draws the current item; Hide removes the
 * same handlers. Each index change can nudge the arrow on the side of the move, fires a success or
 * failure UnityEvent, and redraws. The whole panel turns transparent when the controller disables
 * legacy controls.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core;

namespace TalviNex
{
    public class QuickSlotHUDController : HUDBase
    {
        [SerializeField] private CanvasGroup _canvasGroup;

        [SerializeField] private Image _leftArrowImage;
        [SerializeField] private Image _rightArrowImage;

        [SerializeField] private Image _itemIconImage;
        [SerializeField] private TextMeshProUGUI _itemCountText;
        [SerializeField] private TMP_Text _itemNameText;

        [Header("아이템을 바꿨을 때 호출됨.")]
        [SerializeField] private UnityEngine.Events.UnityEvent _onChangeSlot = new UnityEngine.Events.UnityEvent();

        [Header("아이템을 바꾸지 못했을 때(하나밖에 없거나, 아예 없을 때) 호출됨.")]
        [SerializeField] private UnityEngine.Events.UnityEvent _onFailChangeSlot = new UnityEngine.Events.UnityEvent();

        private QuickSlotController _quickSlotController = null;

        /// <summary>
        /// Always true, whatever Show or Hide has done, so this HUD always counts as open.
        /// </summary>
        public override bool IsOpened => true;

        private void Start()
        {
            // The null-conditional leaves the controller null when no Player-tagged object exists.
            // Show and Hide then skip every subscription, and nothing is drawn.
            _quickSlotController = GameObject.FindWithTag("Player")?.GetComponentInChildren<QuickSlotController>();

            Show();
        }

        public override void Show()
        {
            base.Show();

            if (_quickSlotController)
            {
                // Hide removes exactly these two handlers, so Show and Hide are meant to
                // alternate.
                _quickSlotController.OnUpdateQuickSlotData += UpdateSlots;
                _quickSlotController.OnChangedQuickSlotIndex += OnSlotChanged;

                RefreshView();

                // Alpha 0 only makes the panel invisible. It stays subscribed and keeps redrawing
                // while hidden.
                _canvasGroup.alpha = _quickSlotController.DisableLegacyControls ? 0 : 1;
            }
        }

        public override void Hide()
        {
            base.Hide();

            if (_quickSlotController)
            {
                _quickSlotController.OnUpdateQuickSlotData -= UpdateSlots;
                _quickSlotController.OnChangedQuickSlotIndex -= OnSlotChanged;
            }
        }

        private void RefreshView()
        {
            if (_quickSlotController)
            {
                UpdateSlots(_quickSlotController.CurrentSlotItem);
            }
        }

        /// <summary>
        /// The sign of direction picks the arrow: negative means left, positive means right. A zero
        /// direction plays no arrow and fires neither event, and only redraws.
        /// </summary>
        private void OnSlotChanged(ItemInfo? previousItem, ItemInfo? currentItem, int direction)
        {
            if (direction < 0)
            {
                // When previous and current compare equal, the switch counts as failed. Two nulls
                // are equal, so cycling with no item at all also fails.
                if (previousItem == currentItem)
                {
                    _onFailChangeSlot.Invoke();
                }
                else
                {
                    // The arrow rests at x -10.5 and moves 1 unit further out for 0.12 s, then
                    // back: -10.5 to -11.5 to -10.5, 0.24 s in total.
                    PlayArrowAnimation(_leftArrowImage.rectTransform, -10.5f, -1f, 0.12f);

                    _onChangeSlot.Invoke();
                }
            }

            if (direction > 0)
            {
                if (previousItem == currentItem)
                {
                    _onFailChangeSlot.Invoke();
                }
                else
                {
                    PlayArrowAnimation(_rightArrowImage.rectTransform, 10.5f, 1f, 0.12f);

                    _onChangeSlot.Invoke();
                }
            }

            UpdateSlots(currentItem);
        }

        private void PlayArrowAnimation(RectTransform arrowTransform, float originX, float moveX, float duration)
        {
            // Killing the running tweens first keeps rapid presses from stacking. The sequence is
            // targeted at this transform, so the next DOKill also stops it.
            arrowTransform.DOKill();

            Sequence sequence = DOTween.Sequence(arrowTransform);
            // Both steps go to absolute positions, so an arrow cut off mid-move still ends back at
            // originX.
            sequence.Append(arrowTransform.DOAnchorPosX(originX + moveX, duration));
            sequence.Append(arrowTransform.DOAnchorPosX(originX, duration));
        }

        private void UpdateSlots(ItemInfo? currentItem)
        {
            if (currentItem != null)
            {
                _itemIconImage.gameObject.SetActive(true);
                // The icon and name come from the default predefined inventory rule. SetNativeSize
                // resizes the image to the new sprite's own size.
                _itemIconImage.sprite = Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemIcon(currentItem.Value.Item);
                _itemIconImage.SetNativeSize();
                _itemNameText.text = Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemName(currentItem.Value.Item);
                _itemNameText.gameObject.SetActive(true);

                // A count is shown only for amounts above 1; a single item shows no number.
                if (currentItem.Value.Amount > 1)
                {
                    _itemCountText.gameObject.SetActive(true);
                    _itemCountText.text = currentItem.Value.Amount.ToString();
                }
                else
                {
                    _itemCountText.gameObject.SetActive(false);
                }
            }
            else
            {
                // With no item, the sprite is cleared and the icon, name and count are all hidden.
                _itemIconImage.sprite = null;
                _itemIconImage.gameObject.SetActive(false);
                _itemNameText.gameObject.SetActive(false);
                _itemCountText.gameObject.SetActive(false);
            }
        }
    }
}
