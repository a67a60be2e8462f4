/*
 * Drives the brewing page. On open it accepts either a full page context or raw crafter data and
 * routes to the recipe list or, for a targeted recipe, to the pot panel and the information page
 * with a capped brewing count. The context is kept in _contextData, which the recipe-select switch
 * and the pot management flow reuse. OpenManagementUI pauses the game, hides the HUD and opens a
 * delivery UI with a return callback. That callback waits until the root UI has nothing open,
 * reopens this page with the saved context, then restores the HUD and resumes.
 */
using System.Collections;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.NewBrewing.PotData;
using TalviNex.UI.Brewing.ViewModels;
using TalviNex.UI.BrewingInformation;
using TalviNex.UI.BrewingInformation.Views;
using TalviNex.UI.BrewingRecipeList;
using TalviNex.UI.BrewingRecipeList.Views;
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.UI.BrewingPage.ViewModels
{
    public class BrewingPageUIViewModel : PageUIViewModel<BrewingPageUIView>
    {
        private BrewingPageUIContextData _contextData;
        public BrewingPageUIContextData ContextData => _contextData;

        [UnityEngine.Serialization.FormerlySerializedAs("BrewingRecipeListPageUIView")]
        [UnityEngine.SerializeField] private BrewingRecipeListPageUIView _brewingRecipeListPageUIView;
        [UnityEngine.SerializeField] private BrewingInformationPageUIView _brewingInformationPageUIView;
        [UnityEngine.SerializeField] private BrewingPotInformationUIViewModel _brewingPotInformationUIViewModel;

        protected override void View_OnOpen(IUIData viewData = null)
        {
            // With null data the page keeps its previous context and opens no sub view; data of
            // any other type is ignored the same way.
            if(viewData == null)
                return;

            if (viewData is BrewingPageUIContextData contextData)
            {
                _contextData = contextData;

                // A context without a targeted recipe opens only the recipe list and leaves the
                // pot panel untouched.
                if (!_contextData.IsRecipeTargeted)
                {
                    _brewingRecipeListPageUIView.Open(_contextData);
                    return;
                }
                
                int maxCraftingQuantity = _contextData.StatsData.MaxCraftingQuantity;
                
                // The cap drops to the encyclopedia use count only for consumable recipes. For
                // example, a workbench max of 10 with UseCount 4 gives 4, while a missing entry or
                // a non-consumable recipe keeps 10.
                if (TalviNex.Encyclopedia.TryGetData(_contextData.SelectedBrewingRecipe.ID, out EncyclopediaData data)
                    && data.Info is ConsumableRecipeInfo)
                {
                    maxCraftingQuantity = UnityEngine.Mathf.Min(maxCraftingQuantity, data.UseCount);
                }

                _brewingPotInformationUIViewModel.SetContent(_contextData);
                _brewingPotInformationUIViewModel.Show();
                
                _brewingInformationPageUIView.Open(new BrewingCraftUIData(_contextData.SelectedBrewingRecipe, maxCraftingQuantity, _contextData));
                return;
            }

            if (viewData is BrewingCrafterUIData crafterUIData)
            {
                // Crafter data starts a fresh context, so the selection fields take their
                // defaults: not targeted, BrewingCount 1.
                _contextData = new BrewingPageUIContextData(crafterUIData);
                
                _brewingRecipeListPageUIView.Open(_contextData);
            }
        }

        protected override void View_OnClose(PageUIView sender)
        {
            // All three sub views are closed whichever one was open.
            _brewingRecipeListPageUIView.Close();
            _brewingInformationPageUIView.Close();
            _brewingPotInformationUIViewModel.Hide();
        }
        
        public void OpenManagementUI()
        {
            // Reads PropID from _contextData, so this needs a prior View_OnOpen that set the
            // context.
            BrewingPotDurability durability = BrewingPotDataHandler.GetDurability(_contextData.PropID);
            var itemDefinition = Opsive.UltimateInventorySystem.Core.InventorySystemManager.GetItemDefinition(_contextData.PropID);
            string itemName = InventoryPredefinedRule.Default.GetItemName(itemDefinition);
            
            // Without management data it returns before pausing, so no pause or HUD change is left
            // pending.
            if (!ManagementManager.TryGetManagementData(durability.Key, out ManagementData data))
                return;
                
            // This pause and HUD hide are balanced by the Resume and Show at the end of
            // OpenBrewingUIAfterUICompletelyClosed, which runs through the callback passed below.
            PauseController.Pause(PauseType.UI, new(this));
            HUDVisibilityController.Hide(HUDType.All);

            UIManager.GetRootUI("DefaultUI").Open(
                "NewDelivery",
                new PotManagementUIData(
                    data,
                    durability,
                    Opsive.UltimateInventorySystem.Core.InventorySystemManager.GetInventoryIdentifier().Inventory,
                    itemName,
                    OpenBrewingUIWithPreviousContext
                )
            );
        }
        
        public void SwitchUIToRecipeSelect()
        {
            _brewingInformationPageUIView.Close();
            _brewingRecipeListPageUIView.Open(_contextData);
        }

        private void OpenBrewingUIWithPreviousContext()
        {
            // Started on GlobalCoroutineRunner rather than on this component.
            GlobalCoroutineRunner.StartCoroutine(OpenBrewingUIAfterUICompletelyClosed());
        }

        private IEnumerator OpenBrewingUIAfterUICompletelyClosed()
        {
            RootUI rootUI = UIManager.GetRootUI("DefaultUI");
            // Waits until the delivery UI and any other UI under the root have closed before
            // reopening the page.
            yield return new UnityEngine.WaitUntil(() => rootUI.NoActivatedUI);
            
            rootUI.Open<BrewingPageUIView>(_contextData);
            // Waits one frame after reopening. BrewingPageUIView.OnOpen pauses and hides the HUD
            // itself, so this Show and Resume only release the pair taken in OpenManagementUI.
            yield return null;

            HUDVisibilityController.Show(HUDType.All);
            PauseController.Resume(PauseType.UI, new(this));
        }
    }
}
