/*
 * Shows the player's current tool icon, the direction arrows and a fishing bait marker, with
 * sounds and events when the tool is switched. Start takes the ToolController from the player and
 * calls Show. Show subscribes to tool changes and to item-amount changes in the player's
 * equipment, plays the entry animation for the current tool and refreshes the marker; Hide removes
 * both subscriptions. A switch to the same tool reports failure. Any other switch plays the arrow
 * on that side and a From/To icon animation pair, and re-evaluates the marker between the two.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TalviNex.Core.Animation;
using AnimatorExtension = TalviNex.Core.Animation.AnimatorExtension;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Core.DataStructures;

namespace TalviNex
{
    public class ToolHUDController : HUDBase
    {
        [SerializeField] private UnityEngine.Events.UnityEvent _onChangeTool = new UnityEngine.Events.UnityEvent();
        [SerializeField] private UnityEngine.Events.UnityEvent _onFailChangeTool = new UnityEngine.Events.UnityEvent();

        [SerializeField] private Image _leftArrow;
        [SerializeField] private Image _rightArrow;

        [SerializeField] private Image _toolAttributeIconView;

        [SerializeField] private Animator _iconAnimator;

        [SerializeField] private TalviNex.AudioControl.LocationalAudioPlayer _locationalAudioPlayer;

        [Header("도구를 바꿨을 때 호출됨.")]
        [SerializeField] private string _toolChangeAudioId;
        [Header("도구 바꾸기 실패할 때 호출")]
        [SerializeField] private string _toolChangeFailAudioId;
        private ToolController _toolController;

        public override bool IsOpened => true;

        private void Start()
        {
            var player = PlayerCharacterFinder.GameObject;

            // With no ToolController on the player, the field stays null. Show then skips the tool
            // subscription and UpdateAttributeIcon disables the marker.
            _toolController = player.GetComponentInChildren<ToolController>();

            Show();
        }

        /// <summary>
        /// Equipment amount changes can change what IsBaitEquipped returns, so the marker is
        /// rechecked without waiting for a tool switch.
        /// </summary>
        private void PlayerEquipment_ItemAmountChanged(Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemSlot sender, ItemInfo itemInfo)
        {
            UpdateAttributeIcon();
        }

        public override void Show()
        {
            base.Show();

            if (_toolController)
            {
                _toolController.OnToolChanged += OnToolChanged;

                // A null previous tool skips the "From" half, so only the current tool's "To"
                // animation plays.
                PlayIconSwapAnimation(null, _toolController.CurrentTool);

                // Arrows are hidden once here; PlayArrowAnimation re-applies the same flag on
                // every switch.
                if (_toolController.DisableLegacyControls)
                {
                    _leftArrow.gameObject.SetActive(false);
                    _rightArrow.gameObject.SetActive(false);
                }
            }

            if (InventoryUtility.PlayerEquipment)
            {
                InventoryUtility.PlayerEquipment.OnItemAmountChanged += PlayerEquipment_ItemAmountChanged;
            }

            UpdateAttributeIcon();
        }

        public override void Hide()
        {
            base.Hide();

            if (_toolController)
            {
                _toolController.OnToolChanged -= OnToolChanged;
            }

            if (InventoryUtility.PlayerEquipment)
            {
                InventoryUtility.PlayerEquipment.OnItemAmountChanged -= PlayerEquipment_ItemAmountChanged;
            }
        }

        private void OnToolChanged(Tool previousTool, Tool currentTool, int direction, bool withoutAudio)
        {
            // The same tool before and after means the switch failed: the fail event and sound
            // fire, and no arrow or icon animation plays.
            if (previousTool == currentTool)
            {
                _onFailChangeTool.Invoke();
                // withoutAudio suppresses only the sounds; the UnityEvents still fire.
                if (!withoutAudio) _locationalAudioPlayer.PlayGlobal(_toolChangeFailAudioId);
                return;
            }

            _onChangeTool.Invoke();
            if (!withoutAudio) _locationalAudioPlayer.PlayGlobal(_toolChangeAudioId);

            // A zero direction plays no arrow but still swaps the icon below.
            if (direction > 0)
            {
                // The arrow moves from 10 to 11 and back, 0.12 s each way. Snapping true keeps the
                // anchored x on whole numbers.
                PlayArrowAnimation(_rightArrow.rectTransform, 10f, 1f, 0.12f);
            }
            else if (direction < 0)
            {
                PlayArrowAnimation(_leftArrow.rectTransform, -10f, -1f, 0.12f);
            }

            PlayIconSwapAnimation(previousTool, currentTool);
        }

        private void PlayArrowAnimation(RectTransform arrowTransform, float originX, float moveX, float duration)
        {
            // The arrow's active state follows DisableLegacyControls on every switch, so a change
            // to that flag shows up at the next switch.
            arrowTransform.gameObject.SetActive(!_toolController.DisableLegacyControls);

            if (_toolController.DisableLegacyControls)
            {
                return;
            }

            Sequence sequence = DOTween.Sequence();
            sequence.Append(arrowTransform.DOAnchorPosX(originX + moveX, duration, true));
            sequence.Append(arrowTransform.DOAnchorPosX(originX, duration, true));
        }

        private void PlayIconSwapAnimation(Tool previousTool, Tool currentTool)
        {
            // Stopping first cancels a swap still in progress, so a quick second switch starts
            // clean. This stops every coroutine on this component, not just the swap.
            StopAllCoroutines();
            StartCoroutine(IconSwapRoutine());

            IEnumerator IconSwapRoutine()
            {
                // Animation state names are a prefix plus the tool's IconName. Switching from
                // IconName A to B plays "FromA", waits for it to finish, updates the marker, then
                // plays "ToB".
                if (previousTool != null)
                {
                    var animationName = $"From{previousTool.IconName}";

                    _iconAnimator.Play(animationName);

                    yield return _iconAnimator.WaitForCompletion(animationName);
                }

                // The marker is refreshed between the two halves, after the old icon's exit has
                // finished.
                UpdateAttributeIcon();

                if (currentTool != null)
                {
                    var animationName = $"To{currentTool.IconName}";

                    _iconAnimator.Play(animationName);

                    yield return _iconAnimator.WaitForCompletion(animationName);
                }
            }
        }

        private void UpdateAttributeIcon()
        {
            // The marker Image is optional; when it is unassigned, nothing is done.
            if (!_toolAttributeIconView)
            {
                return;
            }

            if (!_toolController)
            {
                _toolAttributeIconView.enabled = false;
                return;
            }

            // The marker is shown only while a fishing rod is the current tool and bait is
            // equipped.
            _toolAttributeIconView.enabled = _toolController.CurrentToolType == Tool.Type.FishingRod && InventoryUtility.IsBaitEquipped();
        }
    }
}
