/*
 * Base component that binds to an inventory view's four slot events and forwards each one to a
 * matching serialized UnityEvent, so subclasses override only the reactions they change.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace TalviNex
{
	public abstract class InventorySlotEventHandlerBase : MonoBehaviour
	{
		protected InventoryViewBase _inventoryView;

		[SerializeField] protected UnityEvent<ItemInfo?> _onSubmit   = new();
		[SerializeField] protected UnityEvent<ItemInfo?> _onCancel   = new();
		[SerializeField] protected UnityEvent<ItemInfo?> _onSelect   = new();
		[SerializeField] protected UnityEvent<ItemInfo?> _onDeselect = new();

		/// <summary>
		/// This must run before any slot event, because OnSlotSelect uses the stored view. Each
		/// call adds the four handlers to the view again without removing earlier ones.
		/// </summary>
		public virtual void Initialize(InventoryViewBase inventoryView, NavigationalUIStack uiStack, InventoryPredefinedRule rule)
		{
			_inventoryView = inventoryView;
			inventoryView.OnInventorySlotSubmit += OnSlotSubmit;
			inventoryView.OnInventorySlotCancel += OnSlotCancel;
			inventoryView.OnInventorySlotSelect += OnSlotSelect;
			inventoryView.OnInventorySlotDeselect += OnSlotDeselect;
		}

		protected virtual void OnSlotSubmit(BaseEventData eventData, ItemInfo? itemInfo, IInventorySlotView view, bool isDisabledSlot)
		{
			_onSubmit?.Invoke(itemInfo);
		}

		protected virtual void OnSlotCancel(ItemInfo? itemInfo, IInventorySlotView view, bool isDisabledSlot)
		{
			_onCancel?.Invoke(itemInfo);
		}

		protected virtual void OnSlotSelect(ItemInfo? itemInfo, IInventorySlotView view, bool isDisabledSlot)
		{
			// Records the selected slot on the view before the UnityEvent listeners run.
			_inventoryView.SetLastSelection(view);
			_onSelect?.Invoke(itemInfo);
		}

		protected virtual void OnSlotDeselect(ItemInfo? itemInfo, IInventorySlotView view, bool isDisabledSlot)
		{
			_onDeselect?.Invoke(itemInfo);
		}
	}
}
