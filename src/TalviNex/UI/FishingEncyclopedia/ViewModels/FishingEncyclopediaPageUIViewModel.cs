using NaughtyAttributes;
using static TalviNex.GlobalVariable;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Note.ViewModels;
using TalviNex.UI.Note.Shared;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.UI.FishingEncyclopedia.ViewModels
{
	/// <summary>
	/// Notebook page for the fish encyclopedia; it is locked until the unlock global variable is
	/// true, and it reports new marks only while unlocked.
	/// </summary>
	public class FishingEncyclopediaPageUIViewModel : ConsolidateNotePageUIViewModel
	{
		/// <summary>
		/// 물고기 종류 변경 관련 InputAction
		/// </summary>
		[SerializeField]
		private InputActionReference _themeCategoryChangeInput;
		
		/// <summary>
		/// 해당 도감 전체의 열림 여부를 판별하는 전역 변수 ID
		/// </summary>
		[SerializeField, GlobalVariableSelector, Label("물고기 도감 해금 여부")]
		private int _featureUnlockGlobalVariableID;
		
		/// <summary>
		/// 해금 여부 <br/>
		/// FeatureUnlockGlobalVariableID의 값을 읽어들여 판단
		/// </summary>
		public override bool IsUnlocked => GlobalVariable.Get<bool>(_featureUnlockGlobalVariableID);

		/// <summary>
		/// 하나라도 갱신된 내역이 있는지 여부
		/// </summary>
		public override bool IsDirty => IsUnlocked && FishingRecordDataHandler.IsAnyContentDirty();

		/// <summary>
		/// Looked up by name each time it is read, so renaming the "UI.FishingEncyclopedia" map in
		/// the input asset breaks Enable and Disable on show and hide.
		/// </summary>
		private InputActionMap _inputActionMap => GameInputManager.PlayerInput.actions.FindActionMap("UI.FishingEncyclopedia");
		
		
		[SerializeField]
		private FishListAreaUIViewModel _fishListAreaUIViewModel;
		/// <summary>
		/// 하단 키 가이드 묶음 UIView <br/>
		/// 페이지 열려있는 동안은 열려있어야 함
		/// </summary>
		[SerializeField]
		private NoteKeyGuideGroupUIViewModel _noteKeyGuideGroupUIViewModel;
		
		protected override void BindViews()
		{
			// The theme change key is routed straight to the list area, which moves the category
			// index by one; UnbindViews must remove the same handler.
			_passiveInputContextUIView.AddPressButtonEvent(_themeCategoryChangeInput, _fishListAreaUIViewModel.ChangeThemeCategoryInputPerformed);
		}

		protected override void UnbindViews()
		{
			_passiveInputContextUIView.RemovePressButtonEvent(_themeCategoryChangeInput, _fishListAreaUIViewModel.ChangeThemeCategoryInputPerformed);
		}

		protected override void View_OnShow()
		{
			OnShow();
		}

		protected override void View_OnHide()
		{
			OnHide();
		}
		
		private void OnShow()
		{
			// The page's action map is enabled only while the page is shown and disabled again in
			// OnHide, so its keys do nothing elsewhere in the notebook.
			_inputActionMap.Enable();
			
			// The key guide is switched to the fishing group on every show, because the bottom
			// guide must match this page while it is open.
			_noteKeyGuideGroupUIViewModel.ChangeKeyGuideGroup(NoteKeyGuideGroupUIViewModel.KeyGuideGroupType.Fishing);

			_fishListAreaUIViewModel.OnOpen();
		}

		private void OnHide()
		{
			_inputActionMap.Disable();

			_fishListAreaUIViewModel.OnClose();
		}
	}
}
