/*
 * Each setter writes the serialized field and then pushes the value straight into its Image or
 * RawImage, so the field and the view stay in step. Layout is shared state across the setters:
 * NativeSizeResultIcon chooses between centre-anchored pixel sizing and stretch-fill, and the
 * offset and scale are then re-applied to both the icon rect and the texture rect. OnValidate
 * replays most setters so inspector edits reach the views. ClearContent empties both views and
 * deactivates every detail panel, and each Show method deactivates the others before filling its
 * own.
 */
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Helpers;
using TalviNex.UI.NewDelivery.Shared;
using TalviNex.UI.NewDelivery.Views;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.NewDelivery.ViewModels
{
    /// <summary>
    /// Result preview panel. It shows either a sprite icon or a texture, never both, and one of
    /// four detail panels at a time.
    /// </summary>
    public class NewDeliveryResultInfoUIViewModel : UIViewModel, INewDeliveryResultUIBridgePresenter
    {
        [SerializeField] private Sprite _background;
        [SerializeField] private Sprite _resultIcon;
        /// <summary>
        /// Kept under its former serialized name, so values saved as _propItemDefinition still load
        /// into this field.
        /// </summary>
        [SerializeField][FormerlySerializedAs("_propItemDefinition")] private Texture _resultTexture;
        /// <summary>
        /// Chooses pixel-native sizing over stretch-fill for both views, and it is the only mode in
        /// which _resultIconScale is applied.
        /// </summary>
        [SerializeField] private bool _nativeSizeResultIcon = false;
        [SerializeField] private Vector2 _resultIconOffset;
        /// <summary>
        /// The ResultIconScale setter keeps this non-negative, and 1 leaves the native size
        /// unscaled.
        /// </summary>
        [SerializeField] private float _resultIconScale = 1f;
        [SerializeField] private Rect _resultTextureUV;
        [SerializeField] private Material _resultMaterial;

        [SerializeField] private Image _backgroundView;
        [SerializeField] private Image _resultIconView;
        [SerializeField] private RawImage _resultTextureView;

        /// <summary>
        /// Each panel is driven by its matching Show method, and the repair panel also has setters
        /// that update its name and values while it is shown.
        /// </summary>
        [SerializeField] private AdditionalRewardInfoUIView _rewardInfoView;
        [SerializeField] private AdditionalCraftInfoUIView _craftInfoView;
        [SerializeField] private AdditionalRepairInfoUIView _repairInfoView;
        [SerializeField] private AdditionalReformInfoUIView _reformInfoView;

        public Sprite Background
        {
            get => _background;
            set
            {
                _background = value;
                _backgroundView.sprite = value;
                // The Sprite-to-bool conversion hides the image when the sprite is null.
                _backgroundView.enabled = value;
            }
        }

        public Sprite ResultIcon
        {
            get => _resultIcon;
            set
            {
                _resultIcon = value;
                _resultIconView.sprite = value;
                _resultIconView.enabled = value;

                // Setting a non-null icon hides the texture view, and ResultTexture does the
                // reverse.
                if (value) _resultTextureView.enabled = false;

                // The layout is rebuilt on every assignment, a null one included, so a cleared
                // icon is still put back into the current sizing mode.
                if (NativeSizeResultIcon) SetNativeSizeResultIcon(_resultIconView);
                else SetFullSizeResultIcon(_resultIconView.rectTransform);

                // Position and scale come after sizing because the sizing helpers rewrite the
                // anchors that anchoredPosition is measured from.
                UpdateResultIconPosition(_resultIconView.rectTransform);
                UpdateResultIconScale(_resultIconView.rectTransform);
            }
        }

        public Texture ResultTexture
        {
            get => _resultTexture;
            set
            {
                _resultTexture = value;
                _resultTextureView.texture = value;
                // A null texture disables the RawImage, and any texture enables it.
                _resultTextureView.enabled = value;

                if (value) _resultIconView.enabled = false;

                // A texture always gets pixel native sizing, whatever NativeSizeResultIcon says.
                // Clearing it falls back to stretch-fill.
                if (value) SetNativeSizeResultTexture(_resultTextureView);
                else SetFullSizeResultIcon(_resultTextureView.rectTransform);

                // UpdateResultIconScale reads NativeSizeResultIcon and not the texture, so a
                // texture at pixel size keeps unit scale while that flag is false.
                UpdateResultIconPosition(_resultTextureView.rectTransform);
                UpdateResultIconScale(_resultTextureView.rectTransform);
            }
        }

        public bool NativeSizeResultIcon
        {
            get => _nativeSizeResultIcon;
            set
            {
                _nativeSizeResultIcon = value;

                // Both views are resized even if one of them holds nothing. Unlike the
                // ResultTexture setter, the true branch applies native sizing to the icon view as
                // well.
                if (value)
                {
                    SetNativeSizeResultIcon(_resultIconView);
                    SetNativeSizeResultTexture(_resultTextureView);
                }
                else
                {
                    SetFullSizeResultIcon(_resultIconView.rectTransform);
                    SetFullSizeResultIcon(_resultTextureView.rectTransform);
                }

                // These run after sizing because the anchors were just reset. With the flag false,
                // both rects get scale 1 whatever ResultIconScale holds.
                UpdateResultIconPosition(_resultIconView.rectTransform);
                UpdateResultIconPosition(_resultTextureView.rectTransform);
                UpdateResultIconScale(_resultIconView.rectTransform);
                UpdateResultIconScale(_resultTextureView.rectTransform);
            }
        }

        public Vector2 ResultIconOffset
        {
            get => _resultIconOffset;
            set
            {
                _resultIconOffset = value;
                // Both rects share one offset, so the icon and the texture are kept at the same
                // anchoredPosition.
                UpdateResultIconPosition(_resultIconView.rectTransform);
                UpdateResultIconPosition(_resultTextureView.rectTransform);
            }
        }

        public float ResultIconScale
        {
            get => _resultIconScale;
            set
            {
                // Negative scales are clamped to 0.
                _resultIconScale = Mathf.Clamp(value, 0, float.MaxValue);
                // With a value of -2 the field holds 0, so in native-size mode both rects get
                // localScale (0, 0, 1). A value of 1.5 gives (1.5, 1.5, 1).
                UpdateResultIconScale(_resultIconView.rectTransform);
                UpdateResultIconScale(_resultTextureView.rectTransform);
            }
        }

        public Rect ResultTextureUV
        {
            get => _resultTextureUV;
            set
            {
                _resultTextureUV = value;
                // Only the RawImage takes UV coordinates, and the sprite icon has no matching
                // setting.
                _resultTextureView.uvRect = value;
            }
        }

        public Material ResultMaterial
        {
            get => _resultMaterial;
            set
            {
                _resultMaterial = value;
                _resultIconView.material = value;
                _resultTextureView.material = value;
                // Marking the material dirty makes each graphic pick up the change on its next
                // rebuild. A null value falls back to the graphic's default material.
                _resultIconView.SetMaterialDirty();
                _resultTextureView.SetMaterialDirty();
            }
        }

        /// <summary>
        /// Pushes the serialized values through the setters so inspector edits show up in the
        /// views. ResultTexture and ResultTextureUV are not re-applied here.
        /// </summary>
        private void OnValidate()
        {
            Background = _background;
            // When a serialized icon is present, this disables the texture view, and because
            // ResultTexture is not replayed here nothing turns it back on.
            ResultIcon = _resultIcon;
            NativeSizeResultIcon = _nativeSizeResultIcon;
            ResultIconOffset = _resultIconOffset;
            ResultIconScale = _resultIconScale;
            ResultMaterial = _resultMaterial;

            // Missing panel references are filled from the children, inactive ones included, so
            // panels that are kept hidden are still found.
            if (!_rewardInfoView) _rewardInfoView = GetComponentInChildren<AdditionalRewardInfoUIView>(true);
            if (!_craftInfoView) _craftInfoView = GetComponentInChildren<AdditionalCraftInfoUIView>(true);
            if (!_repairInfoView) _repairInfoView = GetComponentInChildren<AdditionalRepairInfoUIView>(true);
            if (!_reformInfoView) _reformInfoView = GetComponentInChildren<AdditionalReformInfoUIView>(true);
        }

        /// <summary>
        /// Both overrides are empty because the page drives this class directly through its
        /// presenter interface, and no view events are bound here.
        /// </summary>
        protected override void BindViews() { }
        protected override void UnbindViews() { }

        /// <summary>
        /// ResultIconScale is left unchanged. It only takes effect in native-size mode anyway.
        /// </summary>
        public void SetDefaultResultIconLayout()
        {
            // Setting the flag to false stretches both views to fill their parent and forces unit
            // scale. A null background hides the backdrop image.
            Background = default;
            NativeSizeResultIcon = default;
            ResultIconOffset = default;
            ResultMaterial = default;
        }

        private void SetNativeSizeResultIcon(Image image)
        {
            // Centred anchors make sizeDelta the real width and height rather than an inset from
            // the parent.
            var rectTransform = image.rectTransform;
            var defaultAnchor = Vector2.one * 0.5f;
            rectTransform.anchorMin = defaultAnchor;
            rectTransform.anchorMax = defaultAnchor;
            // Starts from the parent's size before SetPixelNativeSize resizes it with the 16
            // argument.
            rectTransform.sizeDelta = ((RectTransform)rectTransform.parent).sizeDelta;
            ImageHelper.SetPixelNativeSize(image, 16f);
        }

        private void SetNativeSizeResultTexture(RawImage rawImage)
        {
            var rectTransform = rawImage.rectTransform;
            var defaultAnchor = Vector2.one * 0.5f;
            rectTransform.anchorMin = defaultAnchor;
            rectTransform.anchorMax = defaultAnchor;
            // This follows the same steps as SetNativeSizeResultIcon, but for a RawImage. The
            // direct cast requires the parent to be a RectTransform and throws otherwise.
            rectTransform.sizeDelta = ((RectTransform)rectTransform.parent).sizeDelta;
            ImageHelper.SetPixelNativeSize(rawImage, 16f);
        }

        /// <summary>
        /// Stretches the rect to fill its parent with no inset.
        /// </summary>
        private void SetFullSizeResultIcon(RectTransform rectTransform)
        {
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            // Any size set earlier by native sizing or SetResultIconSize is discarded here.
            rectTransform.sizeDelta = Vector2.zero;
        }

        private void UpdateResultIconPosition(RectTransform rectTransform)
        {
            // An offset of (10, 0) moves the rect 10 units right of where it would otherwise sit.
            // In native mode that point is the parent's centre.
            rectTransform.anchoredPosition = ResultIconOffset;
        }

        private void UpdateResultIconScale(RectTransform rectTransform)
        {
            // Full-size layout always uses unit scale, so ResultIconScale matters only in
            // native-size mode.
            if (!NativeSizeResultIcon)
            {
                rectTransform.localScale = Vector3.one;
                return;
            }

            // Z stays at 1, so only the on-screen width and height change.
            rectTransform.localScale = new Vector3(ResultIconScale, ResultIconScale, 1);
        }

        /// <summary>
        /// Clearing both the icon and the texture hides both views and resets their layout to
        /// stretch-fill.
        /// </summary>
        public void ClearContent()
        {
            ResultIcon = null;
            ResultTexture = null;
            HideInfo();
        }

        public void HideInfo()
        {
            // All four panels are deactivated whatever is showing, so calling this with none
            // visible changes nothing.
            _rewardInfoView.gameObject.SetActive(false);
            _craftInfoView.gameObject.SetActive(false);
            _repairInfoView.gameObject.SetActive(false);
            _reformInfoView.gameObject.SetActive(false);
        }

        public void SetResultIconSize(float width, float height)
        {
            // One explicit size is applied to both views, so 64 by 32 gives each a centred 64×32
            // rect. The next sizing done by NativeSizeResultIcon, ResultIcon or ResultTexture
            // replaces it.
            var iconRectTransform = _resultIconView.rectTransform;
            var textureRectTransform = _resultTextureView.rectTransform;
            var defaultAnchor = Vector2.one * 0.5f;
            iconRectTransform.anchorMin = defaultAnchor;
            iconRectTransform.anchorMax = defaultAnchor;
            textureRectTransform.anchorMin = defaultAnchor;
            textureRectTransform.anchorMax = defaultAnchor;

            var sizeDelta = new Vector2(width, height);
            iconRectTransform.sizeDelta = sizeDelta;
            textureRectTransform.sizeDelta = sizeDelta;
        }

        /// <summary>
        /// Every *_Show method hides the other panels first, so only one detail panel is visible.
        /// </summary>
        public void RewardInfo_Show((Sprite icon, Sprite value, int? amount)[] rewards)
        {
            HideInfo();
            _rewardInfoView.gameObject.SetActive(true);
            // The rewards array is passed to the panel as given.
            _rewardInfoView.SetRewardContent(rewards);
        }

        public void CraftInfo_Show(string name, string themeName = null, Vector2Int? dimension = default)
        {
            HideInfo();
            _craftInfoView.gameObject.SetActive(true);
            // The optional theme name and dimension default to null and are passed on unchanged.
            _craftInfoView.SetContent(name, themeName, dimension);
        }

        public void RepairInfo_Show(string name, float current, float input, float max)
        {
            HideInfo();
            _repairInfoView.gameObject.SetActive(true);
            // This fills the name and the values in one step. The two setters below update a panel
            // that is already shown without changing its visibility.
            RepairInfo_SetNameLabelText(name);
            RepairInfo_SetRepairValues(current, input, max);
        }

        public void RepairInfo_SetNameLabelText(string name)
        {
            _repairInfoView.SetName(name);
        }

        public void RepairInfo_SetRepairValues(float current, float input, float max)
        {
            // The values are forwarded as given, and input is not clamped against max here.
            _repairInfoView.SetValues(current, input, max);
        }

        public void ReformInfo_Show(string name, string themeName = null, Vector2Int? dimension = default)
        {
            HideInfo();
            _reformInfoView.gameObject.SetActive(true);
            // This is the same flow as CraftInfo_Show, but it targets the reform panel.
            _reformInfoView.SetContent(name, themeName, dimension);
        }
    }
}
