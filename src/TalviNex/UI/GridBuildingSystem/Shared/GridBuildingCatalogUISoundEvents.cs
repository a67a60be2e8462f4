/*
 * Each public method invokes exactly one serialized UnityEvent, so catalog UI code can trigger
 * sound responses by method name while the listeners are wired in the inspector.
 * NaughtyAttributes' Label shows a readable name for each event in the inspector. None of the
 * methods pass arguments or touch other state.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.UI.GridBuildingSystem.Shared
{
	public class GridBuildingCatalogUISoundEvents : MonoBehaviour
	{
		/// <summary>
		/// Creating the events in field initializers ensures that every Invoke has an object to
		/// call even when no listener has been added.
		/// </summary>
		[SerializeField, Label("열릴 때/닫힐 때")] private UnityEvent _openCloseEvent = new();
		[SerializeField, Label("메인 카테고리 움직일 때")] private UnityEvent _moveMainCategoryEvent = new();
		[SerializeField, Label("서브 카테고리 움직일 때")] private UnityEvent _moveSubCategoryEvent = new();
		/// <summary>
		/// The inspector label says cursor moves inside the theme filter use this same event.
		/// </summary>
		[SerializeField, Label("커서 움직일 때(테마 필터 포함)")] private UnityEvent _moveCursorEvent = new();
		[SerializeField, Label("커서 선택할 때(테마 필터 포함)")] private UnityEvent _selectEvent = new();
		[SerializeField, Label("테마 필터 창 열릴 때/닫힐 때")] private UnityEvent _toggleFilterWindowEvent = new();
		[SerializeField, Label("프롭을 아이템화 할 때")] private UnityEvent _propToItemEvent = new();

		#region Unity Event Functions
		public void OnOpenClose()
			=> _openCloseEvent.Invoke();

		public void OnMoveMainCategory()
			=> _moveMainCategoryEvent.Invoke();

		public void OnMoveSubCategory()
			=> _moveSubCategoryEvent.Invoke();

		public void OnMoveCursor()
			=> _moveCursorEvent.Invoke();

		public void OnSelect()
			=> _selectEvent.Invoke();

		public void OnToggleFilterWindow()
			=> _toggleFilterWindowEvent.Invoke();

		public void OnPropToItem()
			=> _propToItemEvent.Invoke();
		#endregion
	}
}
