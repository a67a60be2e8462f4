/*
 * Carries the inventory owner, exit and success callbacks, and current slot list shared by both
 * catalogue bridges.
 */
using System;
using System.Collections.Generic;
using TalviNex.GridBuildingSystem;
using TalviNex.UI.GridBuildingSystem.Shared;

namespace TalviNex.UI.CollectiblesCraftingUI
{
    public class CollectiblesCraftingUIData : IUIData
    {
        public PropDataInventoryOwner PropDataInventoryOwner;
        public Action ExitCallback;
        public Action<string> SuccessCallback;
        public List<PropSlotData> PropSlotDatas;
    }
}
