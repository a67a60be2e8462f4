/*
 * Shows a marker when a key is on the wish list. For ingredient markers the test is whether the
 * manager lists the key as a required ingredient; otherwise it is whether the key is registered
 * under _wishListType. Visibility is set through the container's CanvasGroup alpha, or by
 * activating the container when _useGameObjectForVisibility is on.
 */
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace TalviNex.UI.WishList.ViewModels
{
    public class WishListMarkerUIViewModel : UIViewModel
    {
        [FormerlySerializedAs("_isRegisteredMarker")]
        [SerializeField]
        private GameObject _isRegisteredMarkerContainerView;

        [SerializeField]
        private CanvasGroup _markerCanvasGroup;

        [SerializeField]
        private WishListRegisterManager.WishListType _wishListType;

        [SerializeField]
        private bool _isIngredientMarker;

        [SerializeField]
        [System.Obsolete("꾸미기 카탈로그 UI 페이지 회귀 버그를 해결하기 위한 옵션입니다, 이는 추후에 제거되어야 합니다.")]
        private bool _useGameObjectForVisibility;

        /// <summary>
        /// Looks the manager up on every access rather than caching it.
        /// </summary>
        private WishListRegisterManager _wishListRegisterManager
        {
            get => GameplayIngredients.Manager.Get<WishListRegisterManager>();
        }

        /// <summary>
        /// Fills _markerCanvasGroup from the container in the editor; with no container it becomes
        /// null.
        /// </summary>
        private void OnValidate()
        {
            _markerCanvasGroup = _isRegisteredMarkerContainerView
                ? _isRegisteredMarkerContainerView.GetComponent<CanvasGroup>()
                : null;
        }

        public void UpdateMarker(string key)
        {
            // Without a container the marker is left untouched.
            if (!_isRegisteredMarkerContainerView)
            {
                return;
            }

            var isRegistered = IsRegistered(key, _wishListType);
            if (_useGameObjectForVisibility)
            {
                _isRegisteredMarkerContainerView.SetActive(isRegistered);
                return;
            }

            _markerCanvasGroup.alpha = isRegistered ? 1 : 0;
        }

        private bool IsRegistered(string key, WishListRegisterManager.WishListType type)
        {
            // _wishListType is ignored for ingredient markers.
            if (!_isIngredientMarker)
            {
                return _wishListRegisterManager.IsRegistered(key, type);
            }

            return _wishListRegisterManager.IsRequiredIngredient(key);
        }

        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }
    }
}
