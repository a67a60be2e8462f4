/*
 * Each method resolves one serialized LocalizedString for the active locale and posts the text as
 * a SystemMessageFormat to NotificationCenter. Every message goes to
 * NotificationPath.SystemMessage with Priority.High, so callers choose only which message to show.
 * Nothing is cached: the localized string is looked up again on every call, which means a locale
 * change takes effect on the next message.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.UI.GridBuildingSystem.Shared
{
	public class GridBuildingCatalogUISystemMessages : MonoBehaviour
	{
		/// <summary>
		/// Each field is assigned in the inspector, and its label describes when the matching
		/// Notify method should be used.
		/// </summary>
		[SerializeField, Label("보유한 프롭이 없을 때")] private LocalizedString SystemMessage_zeroPropCount;
		[SerializeField, Label("프롭을 성공적으로 아이템화 했을 때")] private LocalizedString SystemMessage_successPropToItem;
		[SerializeField, Label("보유한 프롭이 없어 아이템화에 실패했을 때")] private LocalizedString SystemMessage_failurePropToItemByZeroPropCount;
		[SerializeField, Label("인벤토리에 공간이 부족해서 아이템화에 실패했을 때")] private LocalizedString SystemMessage_failurePropToItemByNotEnoughInventory;
		[SerializeField, Label("현재 꾸미기 공간에서 사용할 수 없는 카테고리의 가구를 선택 했을 때")] private LocalizedString SystemMessage_notAvailableCategory;
		[SerializeField, Label("현재 꾸미기 공간에서 배치할 수 없는 가구를 선택했을 때")] private LocalizedString SystemMessage_notAvailableProp;

		#region Public Methods
		/// <summary>
		/// This is the general message for an empty prop count, separate from the conversion
		/// failure that has the same cause.
		/// </summary>
		public void NotifySystemMessage_ZeroPropCount()
			=> NotificationCenter.Notify<SystemMessageFormat>(NotificationPath.SystemMessage, Priority.High, new(SystemMessage_zeroPropCount.GetLocalizedString()));

		/// <summary>
		/// propName is passed as a format argument to GetLocalizedString, so the localized entry
		/// needs a placeholder for the name to appear in the text.
		/// </summary>
		public void NotifySystemMessage_SuccessPropToItem(string propName)
			=> NotificationCenter.Notify<SystemMessageFormat>(NotificationPath.SystemMessage, Priority.High, new(SystemMessage_successPropToItem.GetLocalizedString(propName)));

		public void NotifySystemMessage_FailurePropToItemByZeroPropCount()
			=> NotificationCenter.Notify<SystemMessageFormat>(NotificationPath.SystemMessage, Priority.High, new(SystemMessage_failurePropToItemByZeroPropCount.GetLocalizedString()));

		/// <summary>
		/// This is the conversion failure caused by a full inventory rather than by owning zero
		/// props.
		/// </summary>
		public void NotifySystemMessage_FailurePropToItemByNotEnoughInventory()
			=> NotificationCenter.Notify<SystemMessageFormat>(NotificationPath.SystemMessage, Priority.High, new(SystemMessage_failurePropToItemByNotEnoughInventory.GetLocalizedString()));

		public void NotifySystemMessage_NotAvailableCategory()
			=> NotificationCenter.Notify<SystemMessageFormat>(NotificationPath.SystemMessage, Priority.High, new(SystemMessage_notAvailableCategory.GetLocalizedString()));

		public void NotifySystemMessage_NotAvailableProp()
			=> NotificationCenter.Notify<SystemMessageFormat>(NotificationPath.SystemMessage, Priority.High, new(SystemMessage_notAvailableProp.GetLocalizedString()));
		#endregion
	}
}
