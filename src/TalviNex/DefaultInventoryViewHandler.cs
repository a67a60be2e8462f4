/*
 * Extends the base slot handler so that a submitted slot either enters swap mode, opens a tooltip
 * menu or posts a system message. It also wires the optional tooltip and item-info views into the
 * shared navigation stack. Initialize registers both views with the stack and supplies the
 * tooltip's three callbacks. OnSlotSubmit then branches on the view's current control mode, and
 * closing the info bridge clears the info view's content.
 */
using NaughtyAttributes;
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex
{
	public class DefaultInventoryViewHandler : InventorySlotEventHandlerBase
	{
		[SerializeField, Label("[Option] Tooltip Menu")] InventoryTooltipMenu _tooltipMenu;

		[FormerlySerializedAs("_informationMenu")]
		[SerializeField, Label("[Option] Information Menu")] ItemInfoUIView _itemInfoUIView;
		[SerializeField] LegacyNavigationalUIStackBridge _itemInfoUIBridge;
		
		[SerializeField] LocalizedString _disableSlotSubmitSystemMessage;

		public override void Initialize(InventoryViewBase inventoryView, NavigationalUIStack uiStack, InventoryPredefinedRule rule)
		{
			base.Initialize(inventoryView, uiStack, rule);

			if (_tooltipMenu != null)
			{
				uiStack.Register(_tooltipMenu);
				// The three callbacks each receive the tooltip's nullable item. The first swaps
				// the tooltip for the info bridge and shows the item's definition, the second
				// closes the stack, and the third raises the named global event with the item.
				_tooltipMenu.Initialize(uiStack,
				                        itemInfo =>
				                        {
					                        if (itemInfo.HasValue && _itemInfoUIView != null && _itemInfoUIBridge != null)
					                        {
						                        _tooltipMenu.Close();
						                        _itemInfoUIBridge.Open();
						                        _itemInfoUIView.SetContent(itemInfo.Value.Item.ItemDefinition);
					                        }
				                        },
				                        itemInfo =>
				                        {
					                        uiStack.Close();
				                        },
				                        itemInfo =>
				                        {
					                        if (itemInfo.HasValue)
					                            EventHandler.ExecuteEvent("OpenCounterOrDropByAmount", itemInfo.Value);
				                        });
			}

			if (_itemInfoUIView != null)
			{
				uiStack.Register(_itemInfoUIBridge);
				_itemInfoUIBridge.Initialize(uiStack);
				// Removing before adding keeps a single listener even if Initialize runs more than
				// once.
				_itemInfoUIBridge.OnClose -= OnItemInfoMenuClose;
				_itemInfoUIBridge.OnClose += OnItemInfoMenuClose;
			}
		}

		protected override void OnSlotSubmit(BaseEventData eventData, ItemInfo? itemInfo, IInventorySlotView view, bool isDisabledSlot)
		{
			// This helper is reached only in Select mode after the null check below, so itemInfo
			// always has a value here.
			void Select()
			{
				// A hold event starts swap mode from the held slot instead of submitting the slot.
				if (eventData is InventoryViewBase.SlotHoldEventData slotHoldEventData)
				{
					_inventoryView.EnterSwapMode(itemInfo.Value, slotHoldEventData.SlotIndex);
					return;
				}

				if (!isDisabledSlot)
				{
					_onSubmit?.Invoke(itemInfo);
					if (_tooltipMenu != null)
					{
						_tooltipMenu.ReSetup(itemInfo.Value, InventoryTooltipMenuItems.TooltipItems.None);
						_tooltipMenu.Open();
					}
				}
				else
				{
					NotificationCenter.Notify(NotificationPath.SystemMessage,
					                          Priority.Default,
					                          new SystemMessageFormat(_disableSlotSubmitSystemMessage.GetLocalizedString()));
				}
			}

			// In Select mode a null item does nothing. In Swap mode the item, possibly null, goes
			// straight to Swap. Other modes are ignored.
			switch (_inventoryView.GetControlMode())
			{
				case InventoryViewBase.ControlMode.Select: if (itemInfo == null) break; Select(); break;
				case InventoryViewBase.ControlMode.Swap: _inventoryView.Swap(itemInfo); break;
			}
		}

		private void OnItemInfoMenuClose()
		{
			_itemInfoUIView.SetContent(null);
		}
	}
}
