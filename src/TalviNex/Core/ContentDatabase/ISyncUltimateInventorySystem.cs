/*
 * Implemented by content that writes its data into an Ultimate Inventory System database.
 */
using Opsive.UltimateInventorySystem.Storage;

namespace TalviNex.Core.ContentDatabase
{
	public interface ISyncUltimateInventorySystem
	{
		void Sync(InventorySystemDatabase database);
	}
}
