/*
 * Runs a configured Lua snippet through the Dialogue System's Lua interpreter when the item is
 * used. Before that, it can narrow the use to one item, remove it and close the open inventory
 * window.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace TalviNex
{
    public class RunLuaAction : ItemAction
    {
        [SerializeField]
        private string _luaCode;
        [SerializeField]
        private bool _closeInventory = false;
        [SerializeField]
        private bool _useOne = true;
        [SerializeField]
        private bool _removeOnUse = true;

        public RunLuaAction()
        {
            m_Name = "RunLua";
        }

        /// <summary>
        /// Lets code set every option directly, while the parameterless constructor leaves them to
        /// serialized values.
        /// </summary>
        public RunLuaAction(string luaCode, bool useOne = true, bool removeOnUse = true, bool closeInventory = false)
        {
            m_Name = "RunLua";
            _luaCode = luaCode;
            _useOne = useOne;
            _removeOnUse = removeOnUse;
            _closeInventory = closeInventory;
        }

        protected override bool CanInvokeInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            return true;
        }

        protected override void InvokeActionInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            if (_useOne)
                itemInfo = (1, itemInfo);

            // With _useOne off, this removes the full amount carried by the incoming item info.
            if (_removeOnUse)
                itemInfo.ItemCollection?.RemoveItem(itemInfo);

            if (_closeInventory)
            {
                RootUI inventoryUI = UIManager.GetRootUI("DefaultUI");
                // Closes the root UI only while the NewInventory panel is open, so the script runs
                // after the window is gone.
                if (inventoryUI && inventoryUI.IsOpened("NewInventory"))
                    inventoryUI.Close();
            }
            
            Lua.Run(_luaCode);
        }
    }
}
