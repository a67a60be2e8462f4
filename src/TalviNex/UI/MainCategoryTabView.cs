/*
 * Renders one main category tab. The background and icon sprites swap between selected, deselected
 * and disabled states, and the icon lifts 7 units when selected, tweened with DOTween when
 * _useAnimation is on. SetUp shows the tab only for MainCategoryTabView.Data and leaves a shown
 * tab in the deselected state.
 */
using TalviNex.Utility;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI
{
    public class MainCategoryTabView : MonoBehaviour, ITabView
    {
        [SerializeField] private RectTransform _offsetTransform;
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private Image _iconImage;
        [SerializeField] private Sprite _backgroundSelectedSprite;
        [SerializeField] private Sprite _backgroundDeselectedSprite;
        [SerializeField] private Sprite _backgroundDisabledSprite;
        [SerializeField] private float _animationTime = .12f;
        [SerializeField] private Ease _animationEase = Ease.OutQuad;
        [SerializeField] private bool _useAnimation;
        
        private Data _data;
        private bool _isDisabled;

        public void SetUp(ITabData tabData)
        {
            if(tabData is Data data)
            {
                gameObject.SetActive(true);

                _data = data;
                _isDisabled = data.IsDisabled;

                // Animation is switched off just for this call, so a newly set up tab snaps to its
                // resting position instead of tweening; the inspector setting is then restored.
                var cache = _useAnimation;
                _useAnimation = false;
                OnDeselect();
                _useAnimation = cache;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void OnSelect()
        {
            _backgroundImage.sprite = _isDisabled ? _backgroundDisabledSprite : _backgroundSelectedSprite;
            // Native size is reapplied after each sprite swap at 16 pixels per unit, so sprites of
            // different sizes keep their own dimensions.
            _backgroundImage.SetNativeSizeWithFixedReferencePixelPerUnits(16);

            // A disabled tab shows its disabled sprites whether it is selected or not.
            _iconImage.sprite = _isDisabled ? _data.Disabled : _data.Selected;
            _iconImage.SetNativeSizeWithFixedReferencePixelPerUnits(16);

            // The tween moves to y = 7 absolutely, while the instant path adds 7 to the current
            // position. OnDeselect brings both back to zero.
            if (_useAnimation)
            {
                _offsetTransform.DOAnchorPosY(7, _animationTime).SetEase(_animationEase);
            }
            else
            {
                _offsetTransform.anchoredPosition += Vector2.up * 7;
            }
        }

        public void OnDeselect()
        {
            _backgroundImage.sprite = _isDisabled ? _backgroundDisabledSprite : _backgroundDeselectedSprite;
            _backgroundImage.SetNativeSizeWithFixedReferencePixelPerUnits(16);

            _iconImage.sprite = _isDisabled ? _data.Disabled : _data.Deselected;
            _iconImage.SetNativeSizeWithFixedReferencePixelPerUnits(16);

            if (_useAnimation)
            {
                _offsetTransform.DOAnchorPosY(0, _animationTime).SetEase(_animationEase);
            }
            else
            {
                _offsetTransform.anchoredPosition = Vector2.zero;
            }
        }

        [System.Serializable]
        public class Data : ITabData
        {
            public Sprite Selected;
            public Sprite Deselected;
            public Sprite Disabled;
            public bool IsDisabled;
        }
    }
}
