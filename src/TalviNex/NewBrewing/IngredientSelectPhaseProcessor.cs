/*
 * Runs the ingredient-choice phase. After a short delay it opens the ingredient selection UI,
 * which reports picks through a callback. The callback only stores a pending pick, and each update
 * awaits SelectIngredient for it. That method plays the add or reject effect, waits for an
 * animation event, then adjusts the score, water hue and selected list. The phase succeeds once
 * every goal ingredient is selected and fails when the score reaches 0, and OnPhaseEnd then closes
 * the UI and restores player input.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using TalviNex.UI.BrewingFlowUI.ViewModels;
using TalviNex.UI.BrewingFlowUI.Views;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.NewBrewing
{
    internal class IngredientSelectPhaseProcessor : BrewingPhaseProcessor<IngredientSelectPhaseData, IngredientSelectPhaseGoalData>
    {
        private enum State { Active, Success, Failure }

        #region Fields
        /// <summary>
        /// Found lazily on the first start and reused, and every use is guarded by a Unity null
        /// check.
        /// </summary>
        private BrewingFlowPageUIViewModel _brewingFlowPageViewModel;
        private State _phaseState;
        private ItemDefinition _selectedItemDefinition;
        #endregion

        protected override GameObject KeyGuide => FlowHandler.KeyGuide_IngredientSelect;

        /// <summary>
        /// A single cached wait instance, reused on each start.
        /// </summary>
        private readonly WaitForSeconds _inputDelayWaitForSeconds = new WaitForSeconds(0.75f);

        public IngredientSelectPhaseProcessor(BrewingRecipe.BrewingStep step, BrewingRecipe recipe)
            : base(step, recipe)
        {
        }

        #region Process
        protected override IEnumerator OnPhaseStart()
        {
            // Move input is reset, and the UI opens only after a 0.75 s wait.
            FlowHandler.IngredientSelect_InventoryMoveAction.Reset();
            yield return _inputDelayWaitForSeconds;

            if (!_brewingFlowPageViewModel)
            {
                var brewingFlowPageUIView = UIManager.GetRootUI("DefaultUI").GetUIController<BrewingFlowPageUIView>();
                _brewingFlowPageViewModel = brewingFlowPageUIView.GetComponent<BrewingFlowPageUIViewModel>();
            }

            // The list passed here is the same one SelectIngredient adds to.
            _brewingFlowPageViewModel.OpenIngredientSelectUI(FlowHandler.SelectedIngredients, OnSelectIngredient);
        }

        protected override bool IsEnded()
        {
            // Success and Failure both end the phase.
            return _phaseState != State.Active;
        }

        protected override IEnumerator OnPhaseUpdate()
        {
            yield return State_Active();
        }

        protected override IEnumerator OnPhaseEnd()
        {
            // Holds for 1 s before closing the UI. Input is reactivated here because
            // SelectIngredient leaves it off once the phase has ended.
            yield return new WaitForSeconds(1);
            if (_brewingFlowPageViewModel)
            {
                _brewingFlowPageViewModel.CloseIngredientSelectUI();
            }
            GameInputManager.ActivatePlayerInput();
        }
        #endregion

        #region Player Input	

        /// <summary>
        /// Processes at most one pending pick per update, then clears it so the next pick can be
        /// accepted.
        /// </summary>
        private IEnumerator State_Active()
        {
            if (_selectedItemDefinition)
            {
                yield return SelectIngredient(_selectedItemDefinition);
                _selectedItemDefinition = null;
            }
            yield return null;
        }

        private void OnSelectIngredient(ItemDefinition selectedItemDefinition)
        {
            // A pick that arrives while another is pending or being processed is dropped, because
            // the field is cleared only after SelectIngredient finishes.
            if (_selectedItemDefinition == null)
            {
                _selectedItemDefinition = selectedItemDefinition;
            }
        }
        #endregion

        private IEnumerator SelectIngredient(ItemDefinition selectedItem)
        {
            var selectedIngredients = FlowHandler.SelectedIngredients;
            // An already-selected pick costs nothing and leaves input untouched.
            if (selectedIngredients.Contains(selectedItem))
            {
                yield break;
            }

            GameInputManager.DeactivatePlayerInput();

            if (_brewingFlowPageViewModel)
            {
                _brewingFlowPageViewModel.CurrentIngredientState = BrewingFlowPageUIViewModel.IngredientState.Applying;
            }

            // Correctness is judged against the goal data's ingredients, not the recipe's.
            var isWrongIngredient = !_goalData.Ingredients.Contains(selectedItem);
            var ingredientFXInstance = Object.Instantiate(FlowHandler.IngredientSelect_IngredientFXPrefab, FlowHandler.transform, false);
            ingredientFXInstance.SetUp(selectedItem, isWrongIngredient);

            if (isWrongIngredient)
            {
                FlowHandler.PrepareAnimationEventReceive();
                // Blocks until the animator raises the PopIngredient event.
                yield return new WaitUntil(() => FlowHandler.IsAnimationEventReceived("PopIngredient"));

                if (_brewingFlowPageViewModel)
                {
                    _brewingFlowPageViewModel.CurrentIngredientState = BrewingFlowPageUIViewModel.IngredientState.Rejected;
                }
                // Each wrong pick costs 25, e.g. 60 → 35 → 10 → -15, so the third one fails the
                // phase.
                AddScore(-25f);

                if (Score <= 0)
                {
                    _phaseState = State.Failure;
                }
            }
            else
            {
                selectedIngredients.Add(selectedItem);

                var waterHue = 0.5f;
                // Once every recipe ingredient is in, the hue comes from the output item's Color
                // attribute and stays 0.5 if it has none. Otherwise it is the hue of the averaged
                // ingredient colours.
                if (Recipe.Ingredients.All(ingredient => selectedIngredients.Contains(ingredient)))
                {
                    if (Recipe.OutputItem.TryGetAttributeValue<Color>("Color", out var color))
                    {
                        Color.RGBToHSV(color, out waterHue, out var _, out var _);
                    }
                }
                else
                {
                    var waterColor = new Color();
                    // Ingredients without a Color attribute add nothing but still count in the
                    // divisor, which darkens the average.
                    foreach (var ingredient in selectedIngredients)
                    {
                        if (ingredient.TryGetAttributeValue<Color>("Color", out var color))
                        {
                            waterColor += color;
                        }
                    }
                    waterColor /= selectedIngredients.Count;
                    Color.RGBToHSV(waterColor, out waterHue, out var _, out var _);
                }

                FlowHandler.PrepareAnimationEventReceive();
                yield return new WaitUntil(() => FlowHandler.IsAnimationEventReceived("PutIngredient"));
                // The hue is applied only after the PutIngredient event and is offset by 0.5, e.g.
                // 0.3 becomes 0.8.
                FlowHandler.SetWaterHue(waterHue + .5f);

                if (_goalData.Ingredients.All(x => selectedIngredients.Contains(x)))
                {
                    _phaseState = State.Success;
                }
            }

            if (_brewingFlowPageViewModel)
            {
                _brewingFlowPageViewModel.CurrentIngredientState = BrewingFlowPageUIViewModel.IngredientState.Nothing;
            }

            // Input comes back only if the phase continues; otherwise OnPhaseEnd restores it.
            if (!IsEnded())
            {
                GameInputManager.ActivatePlayerInput();
            }
        }
    }
}
