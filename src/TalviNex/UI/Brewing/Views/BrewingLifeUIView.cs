/*
 * Draws a life gauge whose fill drives a cursor that slides along the gauge and changes its sprite
 * with the fill level. It can swap to an outlined gauge sprite, and it shows one item icon in two
 * image slots. Because of ExecuteInEditMode, the component also runs in the editor.
 */
#region

using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

#endregion

namespace TalviNex.UI.Brewing.Views
{
    [ExecuteInEditMode]
    public class BrewingLifeUIView : UIView
    {
        [SerializeField] private GameObject _outlineView;

        [SerializeField] private Image _badItemIconView;

        [SerializeField] private Image _goodItemIconView;

        [SerializeField] private Image _lifeGaugeView;

        [SerializeField] private Image _cursorImageView;

        [SerializeField] private Sprite _defaultGaugeSprite;

        [SerializeField] private Sprite _outlineGaugeSprite;

        [InfoBox("게이지 비율에 따라 변화할 커서 아이콘 이미지를 넣습니다.\n게이지 비율이 1일 때 0번째 이미지가 선택됩니다.")]
        [SerializeField]
        private Sprite[] _cursorIcons;

        public float Amount
        {
            get => _lifeGaugeView.fillAmount;
            set
            {
                _lifeGaugeView.fillAmount = value;

                // The gauge's bounds relative to its own rect give the x range the cursor travels;
                // the gauge's anchored x is added so the cursor sits in the same parent space.
                var bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(_lifeGaugeView.rectTransform);

                var minX = bounds.min.x;
                var maxX = bounds.max.x;

                var cursorAnchoredPosition = _cursorImageView.rectTransform.anchoredPosition;
                cursorAnchoredPosition.x = Mathf.Lerp(minX, maxX, value) +
                                           _lifeGaugeView.rectTransform.anchoredPosition.x;
                _cursorImageView.rectTransform.anchoredPosition = cursorAnchoredPosition;

                if (_cursorIcons.Length > 0)
                {
                    // Lower fill picks later icons. With 4 icons, value 1 gives index 0, 0.6 gives
                    // floor(1.6) = 1, and 0 gives 4, which is clamped to 3.
                    var index = Mathf.FloorToInt((1.0f - value) * _cursorIcons.Length);
                    index             = Mathf.Clamp(index, 0, _cursorIcons.Length - 1);
                    _cursorImageView.sprite = _cursorIcons[index];
                }
            }
        }

        /// <summary>
        /// Showing the outline also swaps the gauge to the outline sprite, so the two always switch
        /// together.
        /// </summary>
        public bool OutlineVisibility
        {
            get => _outlineView.activeSelf;
            set
            {
                _outlineView.SetActive(value);
                _lifeGaugeView.sprite = value ? _outlineGaugeSprite : _defaultGaugeSprite;
            }
        }

        /// <summary>
        /// Both icon images get the same item icon at native size, and the outline is reset to
        /// hidden.
        /// </summary>
        public void SetContent(ItemDefinition item)
        {
            var itemIconSprite = InventoryPredefinedRule.Default.GetItemIcon(item);

            _badItemIconView.sprite = itemIconSprite;
            _goodItemIconView.sprite = itemIconSprite;

            _badItemIconView.SetNativeSize();
            _goodItemIconView.SetNativeSize();

            OutlineVisibility = false;
        }
    }
}
