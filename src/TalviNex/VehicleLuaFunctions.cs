using Luna.Support;

using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace TalviNex
{
    /// <summary>
    /// Vehicle 관련 로직을 담당하는 Lua 함수들.
    /// </summary>
    public static class VehicleLuaFunctions
	{
		/// <summary>
		/// 현재 장착한 비행 도구가 있는지 확인합니다.
		/// </summary>
		[LuaMethod]
		public static bool IsAnyVehicleEquipped()
		{
			// Only the broomstick slot is checked, so "any vehicle" here means a broomstick.
			return InventoryUtility.IsBroomstickEquipped();
		}

		/// <summary>
		/// 현재 장착한 비행 도구의 이름을 반환합니다.
		/// </summary>
		[LuaMethod]
		public static string GetEquippedVehicleName()
		{
			var itemInfo = InventoryUtility.GetBroomstickEquipmentInfo();
			// ItemInfo.None marks an empty slot; anything else is assumed to carry an item with a
			// definition.
			if (itemInfo != Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo.None)
			{
				return itemInfo.Item.ItemDefinition.name;
			}
			// Lua receives nil when nothing is equipped.
			return null;
		}

		/// <summary>
		/// 주어진 비행 도구의 이름이 ItemDefinition의 이름과 동일한지 확인합니다.
		/// </summary>
		[LuaMethod]
		public static bool IsVehicleEquipped(string itemDefinitionName)
		{
			// Compares the definition name exactly, so passing null returns true when no vehicle
			// is equipped.
			return GetEquippedVehicleName() == itemDefinitionName;
		}

		/// <summary>
		/// 현재 장착한 비행 도구를 장착 해제합니다.
		/// </summary>
		[LuaMethod]
		public static void UnequipVehicle()
		{
			Inventory itemInventory = InventoryUtility.PlayerInventory;
			// The unequipped broomstick is sent back to the player's main item collection.
			InventoryUtility.TryUnequipBroomstick(InventoryUtility.PlayerEquipment, itemInventory.MainItemCollection);
		}
	}
}
