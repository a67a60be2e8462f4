/*
 * Adds an amount of one item definition to the Inventory the task runs against. It does this
 * through InventoryUtility.AddItemWithFailsafe, using a drop-item failsafe and the default
 * notification.
 */
using NodeCanvas.Framework;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
	[Category("✫ TalviNex/Opsive")]
	public class GiveItem : ActionTask<Inventory>
	{
		public BBParameter<ItemDefinition> ItemDefinition;
		/// <summary>
		/// The default is 1, so a node with no amount set gives a single item.
		/// </summary>
		public BBParameter<int> Amount = 1;

		/// <summary>
		/// A missing definition shows a plain label instead of reading the name of a null value.
		/// </summary>
		protected override string info => ItemDefinition.isNoneOrNull ?
			$"Give Item" :
			$"Give Item <color=cyan><b>{ItemDefinition.value.name}</b></color> to {agentInfo} by {Amount}";

		protected override void OnExecute()
		{
			InventoryUtility.AddItemWithFailsafe(
                agent,
                new ItemInfo(ItemDefinition.value, Amount.value),
                new AddItemFailsafeDropItem(),
                notification: InventoryUtility.NotificationType.Default
                );
			// The result of AddItemWithFailsafe is not read, so the node ends with success
			// whenever the call returns.
			EndAction(true);
		}
	}

}
