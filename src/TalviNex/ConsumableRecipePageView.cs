/*
 * Fills one encyclopedia page for a consumable recipe from the page data it is given. It sets the
 * text, the illustration, maker sign and explanation images, and the recipe sub-view. Stacked
 * background sheets and a use-count number grow with how often the recipe has been used.
 * Association stamps get an offset and tilt drawn from a per-recipe seed, so a page looks the same
 * every time it is shown. Setting up the page also marks its entry as completely unlocked and
 * clears its updated flag, then reports the identifier through the base view's setup-completed
 * callback.
 */
using System;
using DG.Tweening;
using JetBrains.Annotations;
using TalviNex.UI.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace TalviNex
{
    public class ConsumableRecipePageView : EncyclopediaPageView
    {
        [Header("소모성 레시피 레퍼런스")]
        [SerializeField] private Background[] _backgroundPages;
        [SerializeField] private TextMeshProUGUI _titleText = null;
        [SerializeField] private LocalizeStringEvent _descriptionText = null;
        [SerializeField] private Image _potionIllustrationImage = null;
        [SerializeField] private Image _makerSignImage = null;
        [SerializeField] private Image _useCountImage = null;
        [SerializeField] private GameObject _witchAssociationStamp = null;
        [SerializeField] private GameObject _potionAssociationStamp = null;
        [SerializeField] private Image _additionalExplainImage;
        [SerializeField] private Image _additionalExplainFrameImage;
        [SerializeField] private EncyclopediaRecipeView _recipeView = null;
        [SerializeField, Tooltip("0, 1, 2, 3, ... 순서로 입력")] private Sprite[] _useCountNumberResources = null;

        public ConsumableRecipeInfo RecipeInfo { get; private set; }
        
        public override void SetUp(int index, IEncyclopediaPage data, IUIData uiData = null)
        {
            // Moves a stamp up to 10 units on each axis and tilts it up to 20 degrees either way;
            // it draws from the seeded generator set up below.
            void SetStampPositionAndRotationRandom(Transform stampTransform)
            {
                float offsetX = UnityEngine.Random.Range(-10, 10f);
                float offsetY = UnityEngine.Random.Range(-10, 10f);
                stampTransform.localPosition = new Vector3(offsetX, offsetY);

                float rotateZ = UnityEngine.Random.Range(-20f, 20f);
                stampTransform.localRotation = Quaternion.Euler(0, 0, rotateZ);
            }
            
            // SetUp expects the page data to be a ConsumableRecipeInfo, because every following
            // step reads from info.
            var info = data as ConsumableRecipeInfo;
            RecipeInfo = info;
            
            _titleText.text = info.LocalizedName;
            _descriptionText.StringReference = info.Description;

            // A recipe with no stored entry counts as used zero times, so it shows no extra
            // sheets.
            int useCount = Encyclopedia.GetData(info.DataIdentifier)?.UseCount ?? 0;
            
            // With a use count of 3, layer 0 (needs more than 1) and layer 1 (needs more than 2)
            // are shown, and layer 2 onward is hidden.
            for (int i = 0; i < _backgroundPages.Length; i++)
            {
                foreach (var page in _backgroundPages[i].Backgrounds)
                {
                    page.SetActive(useCount > i + 1);
                }
            }
            
            // The sprite index is the use count minus one, clamped to the last sprite: 1 use picks
            // the first sprite, and 9 uses with five sprites picks the fifth.
            _useCountImage.sprite = _useCountNumberResources[Mathf.Min(useCount - 1, _useCountNumberResources.Length - 1)];
            _useCountImage.SetNativeSize();
            
            _potionIllustrationImage.sprite = info.PhotoImage;
            _potionIllustrationImage.SetNativeSize();
            
            _makerSignImage.sprite = info.MakerSignSprite;
            _makerSignImage.SetNativeSize();
            
            _additionalExplainImage.sprite = info.AdditionalExplainSprite;
            _additionalExplainImage.SetNativeSize();
            
            _additionalExplainFrameImage.sprite = info.AdditionalExplainFrameSprite;
            _additionalExplainFrameImage.SetNativeSize();

            _recipeView.SetUp(info);

            // Saves the global generator state and seeds it from the recipe, so the stamp layout
            // repeats for the same recipe on every visit.
            var random = Random.state;
            Random.InitState(info.StampRandomSeed);

            if (info.ShowWitchAssociationStamp)
            {
                _witchAssociationStamp.SetActive(true);
                SetStampPositionAndRotationRandom(_witchAssociationStamp.transform);
            }
            else
            {
                _witchAssociationStamp.SetActive(false);
            }
            
            if (info.ShowPotionAssociationStamp)
            {
                _potionAssociationStamp.SetActive(true);
                SetStampPositionAndRotationRandom(_potionAssociationStamp.transform);
            }
            else
            {
                _potionAssociationStamp.SetActive(false);
            }
            
            // Restores the saved state, so other users of UnityEngine.Random keep their sequence
            // and are not left on the recipe seed.
            Random.state = random;

            var encyclopediaData = Encyclopedia.GetData(info.DataIdentifier);
            // Viewing the page promotes the entry to fully unlocked and clears its update flag,
            // which removes it from the new and updated indicators computed by the encyclopedia
            // UI.
            encyclopediaData.UnlockLevel = Encyclopedia.UnlockLevel.UnlockCompletely;
            encyclopediaData.IsDataUpdated = 0;
            
            _onSetUpCompleted?.Invoke(info.DataIdentifier);
        }
        
        [Serializable]
        private struct Background
        {
            public GameObject[] Backgrounds;
        }
    }
}
