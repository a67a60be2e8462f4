/*
 * Presents one item collection of an inventory, looked up by ID and cast to a fixed-size
 * collection, as a grid addressed by row-major indices or MatrixCoordinate values. Each method
 * fetches the collection afresh. Reads wrap stacks in MatrixElement values, and writes delegate to
 * the collection's add, remove and move. The constructor subscribes to the collection's update
 * event in play mode. Release undoes that and nulls the inventory, so no other call works after
 * it.
 */
using System.Collections.Generic;
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;

namespace TalviNex
{
	public class MatrixInventoryMediation : IMatrixCollectionModel<ItemInfo>, IReadOnlyMatrixCollectionModel<ItemInfo>
	{
		IInventory           _inventory;
		ItemCollectionID     _fixedItemCollectionID;
		System.Action        _onItemCollectionUpdateHandler;

		public MatrixInventoryMediation(IInventory inventory, ItemCollectionID fixedItemCollectionID)
		{
			_inventory = inventory;
			_fixedItemCollectionID = fixedItemCollectionID;
			RegistEventOnItemAddedInMainItemCollection(true);
		}

		public IEnumerable<MatrixElement<ItemInfo>> GetSequentially()
		{
			var itemCollection = GetFixedSizeItemCollection();

			// The stack count is read once, but the stack list is fetched again for each element.
			// Elements are produced lazily as the caller enumerates.
			for (int i = 0, end = itemCollection.NumberOfStacks; i < end; i++)
			{
				var itemStack = itemCollection.GetAllItemStacks()[i];
				// A slot counts as empty when it has no item or a zero amount.
				yield return new MatrixElement<ItemInfo>(i, new ItemInfo((itemStack.Item, itemStack.Amount), itemCollection, itemStack),
														 itemStack.Item == null || itemStack.Amount == 0);
			}
		}

		public MatrixElement<ItemInfo> FindElement(MatrixCoordinate matrixCoordinate)
		{
			var itemCollection = GetFixedSizeItemCollection();
			var oneDimensionalIndex = matrixCoordinate.ToOneDimension();

			// Indices past the last stack yield index -1, ItemInfo.None and empty without reading
			// the list.
			if (oneDimensionalIndex >= itemCollection.NumberOfStacks)
			{
				return new MatrixElement<ItemInfo>(-1,
				                                   ItemInfo.None,
				                                   true);
			}

			var itemStack = itemCollection.GetAllItemStacks()[oneDimensionalIndex];

			// Unlike in GetSequentially, this ItemInfo carries only the item and amount, not the
			// collection or stack.
			return new MatrixElement<ItemInfo>(oneDimensionalIndex,
			                                   new ItemInfo(itemStack.Item, itemStack.Amount),
			                                   itemStack.Item == null || itemStack.Amount == 0);
		}

		public int Add(MatrixCoordinate coordinate, ItemInfo itemInfo)
		{
			return Add(coordinate.ToOneDimension(), itemInfo);
		}

		public int Add(int index, ItemInfo itemInfo)
		{
			return GetFixedSizeItemCollection().AddItem(itemInfo, index).Amount;
		}

		public int Remove(MatrixCoordinate coordinate, int amount)
		{
			return Remove(coordinate.ToOneDimension(), amount);
		}

		public int Remove(int index, int amount)
		{
			var itemCollection = GetFixedSizeItemCollection();
			// The index only chooses which item to remove. RemoveItem receives that item and the
			// amount, not the slot.
			var itemStack = itemCollection.GetAllItemStacks()[index];

			return itemCollection.RemoveItem(itemStack.Item, amount).Amount;
		}

		public bool Exchange(MatrixCoordinate from, MatrixCoordinate to)
		{
			return Exchange(from.ToOneDimension(), to.ToOneDimension());
		}

		public bool Exchange(int fromIndex, int toIndex)
		{
			var itemCollection = GetFixedSizeItemCollection();

			// Equal indices move nothing and report false. Otherwise the move stays within this
			// one collection.
			if (fromIndex == toIndex) return false;
			FixedSizeItemCollection.Move(itemCollection,
			                             fromIndex,
			                             itemCollection,
			                             toIndex);
			return true;
		}

		public void Release()
		{
			RegistEventOnItemAddedInMainItemCollection(false);
			_inventory = null;
		}

		bool HasFixedSizeItemCollection()
		{
			return _inventory.GetItemCollection(_fixedItemCollectionID) is FixedSizeItemCollection;
		}

		FixedSizeItemCollection GetFixedSizeItemCollection()
		{
			// The as cast gives null when the collection with this ID is not fixed-size.
			return _inventory.GetItemCollection(_fixedItemCollectionID) as FixedSizeItemCollection;
		}

		void RegistEventOnItemAddedInMainItemCollection(bool register)
		{
			// Outside play mode nothing is registered, and Release likewise skips the unregister.
			if (Application.isPlaying == false) return;

			var itemCollection = GetFixedSizeItemCollection();

			if (register)
			{
				// The handler is kept so the unregister call gets this same delegate instance.
				_onItemCollectionUpdateHandler = () => { OnItemCollectionUpdate(itemCollection); };
				EventHandler.RegisterEvent(itemCollection, "ItemCollection_OnUpdate", _onItemCollectionUpdateHandler);
				return;
			}

			EventHandler.UnregisterEvent(itemCollection, "ItemCollection_OnUpdate", _onItemCollectionUpdateHandler);
			_onItemCollectionUpdateHandler = null;
		}

		void OnItemCollectionUpdate(FixedSizeItemCollection itemCollection)
		{
		}
	}
}
