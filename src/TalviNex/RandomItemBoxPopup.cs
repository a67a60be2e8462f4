/*
 * Runs the reveal sequence for a random item box. Show passes the item, weight group, icon, prop
 * flag, subcategory id and thumbnail to PopupFactory, and Initialized reads them back by position.
 * Open pauses the game and starts a coroutine that plays the effect animator states in order;
 * Close does nothing until that coroutine finishes. The item is granted and the UIChange pause is
 * resumed from the completely-close callback, so both happen after the popup has fully closed.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Core.Managers;
using Opsive.UltimateInventorySystem.UI.Views.ItemDisplays;
using Opsive.UltimateInventorySystem.UI.Views;
using Opsive.UltimateInventorySystem.UI.Views.Attributes;
using TalviNex.Core.Animation;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;

namespace TalviNex
{
    /// <summary>
    /// Popup that shows random item box result effect and then grants the resulting item.
    /// </summary>
    public class RandomItemBoxPopup : AnimatedPopup
    {
        [SerializeField] private RawImage _previewImageView = default;
        [SerializeField] private Image _itemIconImage = default;
        [SerializeField] private TextMeshProUGUI _itemName = default;
        [SerializeField] private Animator _resultEffectAnimator = default;


        /// <summary>
        /// Set before the first scene loads; Show falls back to it when no prefab is passed.
        /// </summary>
        private static RandomItemBoxPopup _defaultPopupPrefab;
        private string _itemNameText;
        private InventoryUIController _inventoryUIController;
        /// <summary>
        /// Gate checked by Close. It is set only at the end of RandomBoxOpenEffect and reset in
        /// Initialized, so a close request during the reveal is ignored.
        /// </summary>
        private bool _isRandomBoxOpenAnimationEnded = false;
        private Inventory _playerInventory => InventoryUtility.PlayerInventory;
        bool _isPropPreview = false;
        /// <summary>
        /// _canSkipThisProcess is true only during the skippable wait in RandomBoxOpenEffect.
        /// OnInputKey can set _skipThisProcess only in that window, and the coroutine clears both
        /// afterwards.
        /// </summary>
        bool _canSkipThisProcess = false;
        bool _skipThisProcess = false;
        /// <summary>
        /// Loads the default random-item-box popup prefab.
        /// </summary>
        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<RandomItemBoxPopup>();
        }

        /// <summary>
        /// Initializes random-box preview data and effect state.
        /// </summary>
        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);
            // Hides everything the coroutine reveals later and masks the name, so the result stays
            // hidden until the effect shows it.
            _resultEffectAnimator.gameObject.SetActive(false);
            _isRandomBoxOpenAnimationEnded = false;
            _previewImageView.gameObject.SetActive(false);
            _itemIconImage.gameObject.SetActive(false);
            _itemName.text = "???";

            // The args order must match the parameter order in Show. args[3] and args[5] are cast
            // directly, so they must be present and be a bool and a ThumbnailData.
            var itemDefinition = args[0] as ItemDefinition;
            var weightGroup = args[1] as RandomBoxItemPool.WeightGroup;
            var itemSprite = args[2] as Sprite;
            var isPropData = (bool)args[3];
            var subCategoryGUID = (string)args[4];
            var thumbnailData = (ThumbnailData)args[5];

            _itemNameText = InventoryPredefinedRule.Default.GetItemName(itemDefinition);
            _isPropPreview = isPropData;
            // Non-prop items preview the sprite's texture. Props instead use a thumbnail texture
            // region and a subcategory scale.
            if (!isPropData)
            {
                _itemIconImage.sprite = itemSprite;
                _previewImageView.texture = itemSprite.texture;
                _previewImageView.SetNativeSize();
            }
            else
            {
                _itemIconImage.sprite = itemSprite;
                SetPropInformation(thumbnailData, subCategoryGUID);
            }



            _resultEffectAnimator.runtimeAnimatorController = weightGroup.ResultEffectAnimationController;
            AddCompletelyCloseCallback(() =>
            {
                GiveItem(itemDefinition);
            });
        }

        /// <summary>
        /// Opens popup and starts random-box result effect coroutine.
        /// </summary>
        public override void Open()
        {
            base.Open();
            TalviNex.PauseController.Pause(PauseType.UIChange,
                new PauseResumeExecuteInfo(this));
            StartCoroutine(RandomBoxOpenEffect());
        }

        private IEnumerator RandomBoxOpenEffect()
        {
            yield return new WaitUntil(() => _openAnimationEnd);
            _resultEffectAnimator.gameObject.SetActive(true);
            // Timeline: Start plays, then 0.5 s later a skippable wait of about 0.62 s begins.
            // Transition follows, the preview appears 0.25 s later and the name 0.5 s after that.
            // Once Transition completes, End_Loop plays, and 0.5 s later closing is allowed.
            _resultEffectAnimator.Play("Start");
            yield return new WaitForSeconds(0.5f);

            var time = 0f;
            _canSkipThisProcess = true;
            // Counts frame time instead of using WaitForSeconds so a skip input can cut the wait
            // short. The loop exits on the first frame after time exceeds 0.62 s.
            while(!_skipThisProcess && time <= 0.62f)
            {
                time += UnityEngine.Time.deltaTime;
                yield return null;
            }
            _canSkipThisProcess = false;
            // Clears the skip request so an input from this run does not carry into a later one.
            _skipThisProcess = false;
            _resultEffectAnimator.Play("Transition");
            yield return new WaitForSeconds(0.25f);

            // The item icon is shown only for props; for other items the preview image alone shows
            // the sprite's texture.
            if (_isPropPreview)
            {
                _itemIconImage.gameObject.SetActive(true);
            }
            _previewImageView.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            _itemName.text = _itemNameText;
            yield return _resultEffectAnimator.WaitForCompletion("Transition");
            _resultEffectAnimator.Play("End_Loop");
            yield return new WaitForSeconds(0.5f);
            _isRandomBoxOpenAnimationEnded = true;
        }

        public void OnInputKey()
        {
            if (_canSkipThisProcess)
            {
                _skipThisProcess = true;
            }
        }

        /// <summary>
        /// Closes popup only after random box animation has completed.
        /// </summary>
        public override void Close()
        {
            if (!_isRandomBoxOpenAnimationEnded) return;
            base.Close();
        }
        /// <summary>
        /// Shows random item box popup.
        /// </summary>
        public static void Show(bool hideOtherUIs, ItemDefinition item,
            RandomBoxItemPool.WeightGroup weightGroup,
            Sprite itemIcon,bool isPropData,string subCategoryGUID = null,
            ThumbnailData thumbnailData = default,
            RandomItemBoxPopup popupPrefab = null)
        {
            // Unity's implicit bool check on popupPrefab means a null or destroyed prefab falls
            // back to the default.
            PopupFactory.Show(popupPrefab ? popupPrefab : _defaultPopupPrefab, hideOtherUIs,
                item,weightGroup,itemIcon,isPropData,subCategoryGUID,thumbnailData);
        }
        public void CloseRandomBoxItemBoxPopup()
        {
            // Ignores the call once closing has begun, so repeated requests do not call Close
            // again.
            if (_closingStart) return;
            Close();
        }
        /// <summary>
        /// Grants the resulting item to player inventory.
        /// </summary>
        private void GiveItem(ItemDefinition itemDefinition)
        {
            if (_inventoryUIController == null)
            {
                // Looked up on the first grant and cached for later grants by this instance.
                _inventoryUIController = UIManager.GetRootUI("DefaultUI").GetUIController<InventoryUIController>();
            }
            InventoryUtility.AddItem(_playerInventory, new ItemInfo(itemDefinition, 1));
            _inventoryUIController.Refresh();
            TalviNex.PauseController.Resume(PauseType.UIChange,
                new PauseResumeExecuteInfo(this));
        }

        /// <summary>
        /// Applies prop preview thumbnail and scale to the UI preview view.
        /// </summary>
        private void SetPropInformation(ThumbnailData thumbnailData, string subCategoryGUID)
        {
            // Example: a subcategory ThumbnailScale of 0.6 gives a preview scale of 1.2 on all
            // three axes.
            var previewScale = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>()
                .GetSubCategoryInfo(subCategoryGUID).ThumbnailScale * 2f;
            _previewImageView.rectTransform.localScale = Vector3.one * previewScale;
            _previewImageView.texture = thumbnailData.BaseTexture;
            // uvRect selects the thumbnail's region of the base texture, and SetNativeSize then
            // sizes the view from that region.
            _previewImageView.uvRect = thumbnailData.UV;
            _previewImageView.SetNativeSize();
        }
    }
}
