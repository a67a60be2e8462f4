/*
 * Builds and drives the recipe panel. SetContent shows the output item's icon and name and the
 * difficulty pips. It then rebuilds one step view per brewing step from a prefab chosen by the
 * step's phase data type, and finishes by laying out, scrolling to the top, clearing focus and
 * showing scrollbar parts only when content overflows. SetFocus then highlights one step by index,
 * frames it with the cursor and tweens the scroll view to center it. Both focus methods act on
 * _brewingStepViews, so they only reach views created by the latest SetContent.
 */
using System.Collections.Generic;
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.BrewingFlowUI.Views
{
    public class BrewingRecipeUIView : UIView
    {
        [SerializeField] private          Image             _recipeIconView;
        [SerializeField] private          TMPro.TextMeshProUGUI     _recipeNameTextView;
        [SerializeField] private          Transform         _recipeDifficultyContainer;
        [SerializeField] private          ScrollRect        _phaseViewScrollRect;
        [SerializeField] private          GameObject        _outputView;
        [SerializeField] private          RectTransform     _cursorTransform;
        /// <summary>
        /// These objects are toggled together in SetContent, hidden whenever the content fits
        /// inside the viewport.
        /// </summary>
        [SerializeField, InfoBox("스크롤 바의 위/아래 화살표 및 Handle 오브젝트가 들어가야 합니다!")] 
        private          GameObject[]      _scrollbarViews;
        [SerializeField] private          BrewingRecipeStepUIView _fireControlPhaseContainerPrefab;
        [SerializeField] private          BrewingRecipeStepUIView _ingredientSelectPhaseContainerPrefab;
        [SerializeField] private          BrewingRecipeStepUIView _ladleStirPhaseContainerPrefab;
        
        /// <summary>
        /// Step views are instantiated directly into the scroll rect's content, so this is also the
        /// layout root rebuilt in SetContent.
        /// </summary>
        private RectTransform _phaseViewContainer
        {
            get
            {
                return _phaseViewScrollRect.content;
            }
        }
        /// <summary>
        /// Position in this list equals each view's Index, which is what SetFocus indexes by.
        /// </summary>
        private List<BrewingRecipeStepUIView> _brewingStepViews = new();

        public void SetContent(BrewingRecipe recipe)
        {
            var recipeThumbnail  = InventoryPredefinedRule.Default.GetItemIcon(recipe.OutputItem);
            var recipeNameString = InventoryPredefinedRule.Default.GetItemName(recipe.OutputItem);
            var recipeDifficulty = (int)recipe.Difficulty;
            
            _recipeIconView.sprite = recipeThumbnail;
            _recipeIconView.SetPixelNativeSize();
            
            _recipeNameTextView.text  = recipeNameString;
            
            // Child i is active when i <= difficulty, so difficulty 0 shows one pip and 2 shows
            // three; children past the count are simply unused.
            for (int i = 0; i < _recipeDifficultyContainer.childCount; i++)
            {
                _recipeDifficultyContainer.GetChild(i).gameObject.SetActive(i <= recipeDifficulty);
            }
            
            // Old step views must go before new ones are added, otherwise Index values and focus
            // would mix old and new steps.
            ClearStepViews();
            foreach (var step in recipe.BrewingSteps)
            {
                CreateStepView(step);
            }
            _outputView.transform.SetAsLastSibling(); // output은 항상 가장 마지막에 위치해야 함.
            
            // Forcing the rebuild now lets the new content size take effect this frame, so the
            // scroll position and the scrollbar size read below reflect the new steps.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_phaseViewContainer);
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
            
            _phaseViewScrollRect.verticalNormalizedPosition = 1f;
            
            ClearFocus();

            foreach (var go in _scrollbarViews)
            {
                // A scrollbar size below 1 means the content is taller than the viewport; for
                // example, content twice the viewport height gives 0.5 and shows the arrows and
                // handle.
                go.SetActive(_phaseViewScrollRect.verticalScrollbar.size < 1);
            }
        }

        /// <summary>
        /// A step whose phase type matches no case is logged and skipped without a view, so Index
        /// then counts created views, not recipe step positions.
        /// </summary>
        private void CreateStepView(BrewingRecipe.BrewingStep step)
        {
            BrewingRecipeStepUIView prefab;
            switch (step.BrewingPhase)
            {
                case FireControlPhaseData:
                    prefab = _fireControlPhaseContainerPrefab;
                    break;
                case IngredientSelectPhaseData:
                    prefab = _ingredientSelectPhaseContainerPrefab;
                    break;
                case LadleStirPhaseData:
                    prefab = _ladleStirPhaseContainerPrefab;
                    break;
                default:
                    Debug.LogWarning($"[{nameof(BrewingRecipeUIView)}] '{step.BrewingPhase}'는 잘못되었습니다.");
                    return;
            }

            var view = Instantiate(prefab, _phaseViewContainer, false);
            // Taking the count before Add gives consecutive indices 0, 1, 2… matching list
            // positions.
            view.Index = _brewingStepViews.Count;
            view.SetContent(step);
            _brewingStepViews.Add(view);
        }

        private void ClearStepViews()
        {
            foreach (var view in _brewingStepViews)
            {
                // Destroy only takes effect at the end of the frame, and deactivating first keeps
                // the old views out of the forced layout rebuild and off screen meanwhile.
                view.gameObject.SetActive(false);
                Destroy(view.gameObject);
            }
            _brewingStepViews.Clear();
        }

        public void ClearFocus()
        {
            foreach (var stepView in _brewingStepViews)
            {
                stepView.OnUnfocus();
            }
            _cursorTransform.gameObject.SetActive(false);
        }

        public void SetFocus(int index)
        {
            // An out-of-range index is logged and ignored, leaving the current focus and cursor
            // unchanged.
            if (index < 0 || index >= _brewingStepViews.Count)
            {
                Debug.LogError($"[{nameof(BrewingRecipeUIView)}] '{index}'는 현재 레시피의 최대 단계를 벗어난 값입니다.");
                return;
            }

            var targetTransform = _brewingStepViews[index].transform as RectTransform;
            
            foreach (var stepView in _brewingStepViews)
            {
                if (stepView.transform == targetTransform)
                {
                    stepView.OnFocus();
                }
                else
                {
                    stepView.OnUnfocus();
                }
            }
            
            _cursorTransform.gameObject.SetActive(true);
            _cursorTransform.position =  targetTransform.position;
            // The cursor sits on the target's position and grows by 2 units per axis, e.g. a
            // 200×80 step gets a 202×82 frame around it.
            _cursorTransform.sizeDelta = targetTransform.sizeDelta + Vector2.one*2;
            
            // Scrolls over half a second with DOTween's OutQuad easing so the focused step ends
            // centered in the viewport.
            _phaseViewScrollRect.ScrollToCenterWithTween(targetTransform, 0.5f)
                .SetEase(Ease.OutQuad);
        }
    }
}
