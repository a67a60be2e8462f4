/*
 * Renders one sub category tab as an icon tinted by two flags: whether it is disabled and whether
 * it is selected. SetUp shows the tab only for SubCategoryTabView.Data, and OnSelect and
 * OnDeselect change nothing but the icon color.
 */
using TalviNex.Utility;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI
{
    public class SubCategoryTabView : MonoBehaviour, ITabView
    {
        [SerializeField] private Image _categoryIconImage;
        [SerializeField, Label("[기본] 선택 색상")] private Color _normalSelectedColor = new((float)160 / 255, (float)60 / 255, (float)58 / 255);
        [SerializeField, Label("[기본] 미선택 색상")] private Color _normalDeselectedColor = new((float)147 / 255, (float)111 / 255, (float)81 / 255);
        /// <summary>
        /// The disabled colors have no initializer, so unless they are set in the inspector they
        /// are fully transparent black and hide the icon.
        /// </summary>
        [SerializeField, Label("[비활성화] 선택 색상")] private Color _disableSelectedColor;
        [SerializeField, Label("[비활성화] 미선택 색상")] private Color _disableDeselectedColor;
        private bool _isDisabled;

        public void SetUp(ITabData data)
        {
            if(data is Data subCategoryTabData)
            {
                gameObject.SetActive(true);

                _categoryIconImage.sprite = subCategoryTabData.Icon;
                _categoryIconImage.SetNativeSizeWithFixedReferencePixelPerUnits(16);

                _isDisabled = subCategoryTabData.IsDisabled;
            }
            else
            {
                gameObject.SetActive(false);
            }

            // Also runs for hidden tabs, tinting with the disabled flag left over from the
            // previous SetUp.
            OnDeselect();
        }

        public void OnSelect()
        {
            _categoryIconImage.color = _isDisabled ? _disableSelectedColor : _normalSelectedColor;
        }

        public void OnDeselect()
        {
            _categoryIconImage.color = _isDisabled ? _disableDeselectedColor : _normalDeselectedColor;
        }

        public class Data : ITabData
        {
            public Sprite Icon;
            public bool IsDisabled;
        }
    }
}
