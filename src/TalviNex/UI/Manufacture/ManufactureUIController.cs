/*
 * Opens and closes the manufacture UI for the current upgrade level using ManufactureData. Craft
 * requests from that UI become a named event carrying the requester ID, the recipe and the
 * quantity. Subclasses add steps to opening through _onOpenInternal, which runs after the crafter
 * is set and before the data is assigned and the UI opened. An upgrade level of -1 marks the
 * controller as closed.
 */
using System;
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Core.ContentDatabase;
using TalviNex.Manufacture;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.UI.Manufacture
{
    [RequireComponent(typeof(ICraftRecipeLockChecker))]
    public class ManufactureUIController : UpgradableUIController<ManufactureUI>
    {
        [SerializeField]
        protected ItemCollectionID _ingredientInventory;
        
        [SerializeField]
        protected ItemCollectionID _outputInventory;

        [SerializeField]
        protected string _uiIdentifierPostfix;

        [SerializeField, RequireInterface(typeof(ICraftRecipeLockChecker))]
        protected UnityEngine.Object _lockChecker;
        /// <summary>
        /// Reports open only while a level is active, that is, while the level is not the -1 that
        /// CloseInternal sets.
        /// </summary>
        public override bool IsOpened => _currentUpgradeLevel != -1 && _currentLevelUI.IsOpened;
        
        protected ManufactureData _currentManufactureData;
        
        protected string _requesterID => _currentManufactureData?.RequesterID;
        protected string _recipeSelectEventName => _currentManufactureData?.RecipeSelectEventName;
        protected Action<ManufactureData> _onOpenInternal;

        protected override void InitializeUI(ManufactureUI ui)
        {
            // Both pointers use the same inventory, found under the player character including
            // inactive children; only the collection IDs differ.
            Inventory inventory = PlayerCharacterFinder.GameObject.GetComponentInChildren<Inventory>(true);
            ui.Initialize(
                _uiIdentifierPostfix, 
                new InventoryPointer(inventory, _ingredientInventory), 
                new InventoryPointer(inventory, _outputInventory),
                _lockChecker as ICraftRecipeLockChecker,
                InventoryPredefinedRule.Default);
        }

        /// <summary>
        /// Forwards cancel input to the level UI only while it is open; with no UI, or a closed
        /// one, this does nothing.
        /// </summary>
        public void Cancel()
        {
            if (_currentLevelUI == null)
            {
                return;
            }
            
            if (_currentLevelUI.IsOpened)
            {
                _currentLevelUI.CancelInput?.Invoke();
            }
        }

        public void StartManufacture()
        {
            if (_currentLevelUI == null)
            {
                return;
            }
            
            if (_currentLevelUI.IsOpened)
            {
                _currentLevelUI.StartInput?.Invoke();
            }
        }
        
        protected override void OpenInternal(IUIData data)
        {
            // Data of any other type is ignored and nothing opens.
            if (data is ManufactureData manufactureData)
            {
                _currentManufactureData = manufactureData;
                _currentUpgradeLevel = manufactureData.UpgradeLevel;

                // Paired with the unsubscribe in CloseInternal, so the handler is removed when the
                // UI closes.
                _currentLevelUI.OnCraftRequested += ExecuteManufactureEvent;

                _currentLevelUI.SetCrafter(manufactureData.Crafter);
                _onOpenInternal?.Invoke(manufactureData);
                _currentLevelUI.UIData = manufactureData;
                _currentLevelUI.Open();
            }
        }

        protected override void CloseInternal()
        {
            if (_currentLevelUI == null)
            {
                return;
            }
            _currentLevelUI.OnCraftRequested -= ExecuteManufactureEvent;
            
            _currentLevelUI.Close();
            
            // Cleared after the UI closes, so from here on the event name and requester ID read as
            // null.
            _currentManufactureData = null;
            _currentUpgradeLevel = -1;
        }

        protected virtual void ExecuteManufactureEvent(CraftingRecipe recipe, int quantity)
        {
            Opsive.Shared.Events.EventHandler.ExecuteEvent<string, CraftingRecipe, int>(_recipeSelectEventName, _requesterID, recipe, quantity);
        }
    }
}
