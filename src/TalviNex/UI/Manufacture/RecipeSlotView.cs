/*
 * Renders a recipe slot's icon, name and cursor highlight. SetIcon picks one of the shared
 * materials by mode. Solid uses the lock material and the lock colour. Normal and Dark use the
 * default or dark material together with a stored icon colour, which Initialize sets to white.
 * SetVisibility turns one element's GameObject on or off and throws for values outside the enum.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.Manufacture
{
    public class RecipeSlotView : MonoBehaviour
    {
        [SerializeField] private Image _recipeOutputIcon;

        [SerializeField] private TextMeshProUGUI _recipeOutputName;

        [SerializeField] private Image _cursorHighlight;

        [Header("잠금에 사용할 Material. Batch를 하기 위해서 단 두개의 Material을 공유해서 사용하도록 강제합니다.")]
        [SerializeField] private Material _solidColorMaterial;
        [SerializeField] private Material _darkColorMaterial;
        [SerializeField] private Material _uiDefaultMaterial;
        [SerializeField] private Color _lockColor = Color.grey;

        /// <summary>
        /// Colour put back on icons that are not in Solid mode, replacing a lock colour applied
        /// earlier. Only Initialize sets it.
        /// </summary>
        private Color _previousRecipeOutputIconColor;

        public void Initialize()
        {
            _previousRecipeOutputIconColor = Color.white;
        }

        public void SetIcon(Sprite sprite, IconMode iconMode)
        {
            _recipeOutputIcon.sprite = sprite;

            if (iconMode == IconMode.Solid)
            {
                _recipeOutputIcon.material = _solidColorMaterial;
                // The lock colour tints the solid material. It is replaced by the stored colour
                // when the slot later unlocks.
                _recipeOutputIcon.color = _lockColor;
            }
            else
            {
                // Any mode other than Dark, which here means Normal, uses the default UI material.
                _recipeOutputIcon.material = iconMode == IconMode.Dark ? _darkColorMaterial : _uiDefaultMaterial;
                _recipeOutputIcon.color = _previousRecipeOutputIconColor;
            }
        }

        public void SetName(string name)
        {
            _recipeOutputName.text = name;
        }

        /// <summary>
        /// Each element is hidden by deactivating its GameObject, so a hidden icon or name takes no
        /// part in layout or rendering.
        /// </summary>
        public void SetVisibility(RecipeSlotViewElement viewElement, bool visibility)
        {
            switch (viewElement)
            {
                case RecipeSlotViewElement.Icon:
                    _recipeOutputIcon.gameObject.SetActive(visibility);
                    break;
                case RecipeSlotViewElement.Name:
                    _recipeOutputName.gameObject.SetActive(visibility);
                    break;
                case RecipeSlotViewElement.Highlight:
                    _cursorHighlight.gameObject.SetActive(visibility);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(viewElement), viewElement, null);
            }
        }

        public enum RecipeSlotViewElement
        {
            Icon,
            Name,
            Highlight,
        }

        public enum IconMode
        {
            Solid, //Solid는 별도의 material을 사용하도록 강제합니다. Batch를 이유로 합니다.
            Normal,
            Dark,
        }
    }
}
