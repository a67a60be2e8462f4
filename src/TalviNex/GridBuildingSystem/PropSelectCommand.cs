/*
 * Takes one prop from the inventory into the cursor's hand as an undoable command. Execute uses
 * one of the prop's ID. On success it closes the DefaultUI root, sets the held prop and re-clamps
 * the cursor to the new footprint. Undo empties the hand and returns the prop by ID. Both members
 * are explicit interface implementations, so they can only be called through
 * IGridCursorOperationCommand.
 */
using TalviNex.UI;
using UnityEngine;


namespace TalviNex.GridBuildingSystem
{
    public class PropSelectCommand : IGridCursorOperationCommand
    {
        private readonly PropDataInventory _inventory;
        private readonly PropData _propData;
        private readonly GridCursor _gridCursor;
        private readonly IUIData _uiData;

        public PropSelectCommand(PropDataInventory inventory, PropData propData, GridCursor gridCursor, IUIData uiData)
        {
            _inventory = inventory;
            _propData = propData;
            _gridCursor = gridCursor;
            _uiData = uiData;
        }

        bool IGridCursorOperationCommand.Execute()
        {
            bool isSuccessToGet = _inventory.Use(_propData.ID);
            
            // If Use fails, the UI stays open and nothing is held.
            if (isSuccessToGet)
            {
                UIManager.GetRootUI("DefaultUI").Close();

                _gridCursor.SetHoldingPropData(_propData);
                _gridCursor.Move(Vector2Int.zero);
                return true;
            }

            return false;
        }

        void IGridCursorOperationCommand.Undo()
        {
            // Undo does not reopen the UI. OnPressOpenUIKey opens the catalog itself after
            // undoing.
            _gridCursor.SetHoldingPropData(null);
            _inventory.Return(_propData.ID);
        }
    }
}
