/*
 * Sets up one ingredient effect. SetUp shows the item's icon from the default predefined rule,
 * gives the animator a random 0–1 value and sets IsWrong so the animation can branch for a wrong
 * ingredient.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex.NewBrewing
{
    public class BrewingIngredientFX : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private SpriteRenderer _renderer;

        /// <summary>
        /// Parameter hashes are computed once per type, so SetUp makes no string lookups per call.
        /// </summary>
        private static readonly int RANDOM_ANIM_PROPERTY = Animator.StringToHash("Random");
        private static readonly int IS_WRONG_ANIM_PROPERTY = Animator.StringToHash("IsWrong");

        public void SetUp(ItemDefinition itemDefinition, bool isWrong)
        {
            _renderer.sprite = InventoryPredefinedRule.Default.GetItemIcon(itemDefinition);
            _animator.SetFloat(RANDOM_ANIM_PROPERTY, Random.value);
            _animator.SetBool(IS_WRONG_ANIM_PROPERTY, isWrong);
        }
    }
}
