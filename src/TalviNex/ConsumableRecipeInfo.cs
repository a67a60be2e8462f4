/*
 * Defines a recipe page asset for consumable recipes. It extends RecipeInfo with sprites for a
 * maker's signature and for an additional explanation with its frame, two flags that decide
 * whether each association stamp is shown, and a seed for placing the stamps. Values are set in
 * the inspector or replaced at runtime through the two setter methods, and the getters expose them
 * read-only.
 */
using System;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.UI.Views;
using Opsive.UltimateInventorySystem.UI.Views.ItemViewModules;
using UnityEngine.Serialization;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using ReadOnlyAttribute = TalviNex.Utility.Attribute.ReadOnlyAttribute;
using Opsive.UltimateInventorySystem.Crafting;
using NaughtyAttributes;
using Random = UnityEngine.Random;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/Encyclopedia/ConsumableRecipeInfo", order = -400)]
    public class ConsumableRecipeInfo : RecipeInfo
    {
        /// <summary>
        /// Reports ConsumableRecipe in place of RecipeInfo's Recipe value, so code that switches on
        /// PageType treats this asset apart from a plain recipe.
        /// </summary>
        public override EncyclopediaPageType PageType => EncyclopediaPageType.ConsumableRecipe;

        [Header("일회용 레시피 정보")]
        [SerializeField, Label("제작자 사인 이미지")]
        private Sprite _makerSignSprite;

        [SerializeField, Label("부연 설명 프레임 이미지")]
        private Sprite _additionalExplainFrameSprite;

        [SerializeField, Label("부연 설명 이미지")]
        private Sprite _additionalExplainSprite;

        [SerializeField, Label("마녀 협회 도장 표시")]
        private bool _showWitchAssociationStamp = true;

        [SerializeField, Label("물약 협회 도장 표시")]
        private bool _showPotionAssociationStamp = true;

        /// <summary>
        /// The inline inspector button calls SetStampSeedRandom through nameof, so the button stays
        /// linked if that method is renamed.
        /// </summary>
        [SerializeField, Label("스탬프 랜덤 위치 시드"), InlineButton("랜덤", nameof(SetStampSeedRandom))]
        private int _stampRandomSeed;

        public Sprite MakerSignSprite => _makerSignSprite;

        public Sprite AdditionalExplainFrameSprite => _additionalExplainFrameSprite;

        public Sprite AdditionalExplainSprite => _additionalExplainSprite;

        public bool ShowWitchAssociationStamp => _showWitchAssociationStamp;

        public bool ShowPotionAssociationStamp => _showPotionAssociationStamp;

        public int StampRandomSeed => _stampRandomSeed;

        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so the seed falls between 0 and
        /// int.MaxValue - 1 and is never negative.
        /// </summary>
        public void SetStampSeedRandom() => _stampRandomSeed = Random.Range(0, int.MaxValue);

        /// <summary>
        /// Both explanation sprites are replaced together, and passing null for either one clears
        /// it.
        /// </summary>
        public void SetAdditionalExplainSpriteImage(Sprite explainSprite, Sprite explainFrameSprite)
        {
            _additionalExplainSprite = explainSprite;
            _additionalExplainFrameSprite = explainFrameSprite;
        }

        public void SetMakerSignSpriteImage(Sprite makerSignSprite)
        {
            _makerSignSprite = makerSignSprite;
        }
    }
}
